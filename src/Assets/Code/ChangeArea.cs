/*
 * Slides this object sideways between pages laid 6 world units apart, with page p at x = p*6, and
 * enables the next and previous buttons only while another page exists in that direction. Pages
 * run from 0 up to maxPage, which starts at 0 and is raised by IncreaseMaxPage when beings reach a
 * later page. Start, NextPage, PreviousPage and IncreaseMaxPage each repeat the same button check
 * after changing state, and the first three then start ChangePage to glide toward targetPos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeArea : MonoBehaviour
{
    private int page = 0;
    private int maxPage = 0;
    private int minPage = 0;

    [SerializeField] private Button nextButton;
    [SerializeField] private Button prevButton;
    private Vector2 targetPos;

    private void Start()
    {
        // maxPage starts at 0, so the next button begins disabled until IncreaseMaxPage raises the
        // limit.
        if (page >= maxPage)
        {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }
        
        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }

        // targetPos still holds its default (0, 0) here, so this glide moves the object to the
        // origin.
        StartCoroutine(ChangePage());
    }

    IEnumerator ChangePage()
    {
        // Speed is fixed once per glide as the squared starting distance plus 0.1. A one-page move
        // of 6 units gives 36.1 units per second, and the 0.1 keeps the speed above zero.
        float speed = Mathf.Pow(Vector2.Distance(transform.position, targetPos), 2) + .1f;
        while (new Vector2(transform.position.x, transform.position.y) != targetPos)
        {
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);
            yield return new WaitForSeconds(.01f);
        }
    }

    public void NextPage()
    {
        page++;

        if (page >= maxPage)
        {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }

        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }

        targetPos = new Vector2(page * 6, 0);
        StartCoroutine(ChangePage());
    }

    public void PreviousPage()
    {
        page--;
        if (page >= maxPage)
        {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }

        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }

        targetPos = new Vector2(page * 6, 0);
        StartCoroutine(ChangePage());
    }

    public void IncreaseMaxPage(int p)
    {
        // The limit only ever rises; a smaller p still re-checks both buttons.
        if(p > maxPage)
        {
            maxPage = p;
        }

        if (page >= maxPage)
        {
            Debug.Log("No longer Interactable");
            nextButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            Debug.Log("Interactable");
            nextButton.GetComponent<Button>().interactable = true;
        }

        if (page <= minPage)
        {
            prevButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            prevButton.GetComponent<Button>().interactable = true;
        }
    }

    public int GetPage()
    {
        return page;
    }
}
