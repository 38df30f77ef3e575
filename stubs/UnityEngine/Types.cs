// Stand-in for Unity (UnityEngine): the engine's small types, math, input, time and components, done plainly,
// with only what the game's scripts call and what its start needs.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 9.99999944E-11f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");

        public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) => Vector3.MoveTowards(current, target, maxDistanceDelta);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) * Distance(a, b) < 9.99999944E-11f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");

        public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance == 0 || distance <= maxDistanceDelta)
            {
                return target;
            }
            float part = maxDistanceDelta / distance;
            return new Vector3(current.x + (target.x - current.x) * part, current.y + (target.y - current.y) * part, current.z + (target.z - current.z) * part);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds no rotation; every Quaternion here, identity included, is the same empty value.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned here, while Unity's
        /// float Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Errors print to standard output like any log here, with nothing to mark them as errors.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // The host may point it elsewhere.
        public static string persistentDataPath = Environment.CurrentDirectory;

        public static void Quit() => Engine.quit = true;
    }

    // Game time: each frame is a fixed step, not the wall clock.
    public static class Time
    {
        public static float deltaTime => 1 / 64f;
        public static float time => Engine.frame * deltaTime;
    }

    public static class Input
    {
        // Set by the host; a screen point is the world point it shows.
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape is defined; Unity's KeyCode names every key.
        /// </summary>
        Escape = 27
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // The nearest collider on a layer in the mask that the segment from the origin meets, one that holds the origin included.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = Vector2.Distance(direction, new Vector2());
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.MaxValue;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                float dx = c.transform.position.x - origin.x, dy = c.transform.position.y - origin.y;
                float along = (dx * direction.x + dy * direction.y) / length;
                float across = dx * dx + dy * dy - along * along;
                float enter = dx * dx + dy * dy <= c.radius * c.radius ? 0 : along - MathF.Sqrt(c.radius * c.radius - across);
                if ((layerMask & 1 << c.gameObject.layer) != 0 && enter >= 0 && enter <= distance && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = c;
                }
            }
            return hit;
        }
    }

    public class Sprite : Object
    {
    }

    public class Camera : Component
    {
        /// <summary>
        /// Returns the point unchanged, unlike Unity, which maps screen pixels through the camera's
        /// projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Component
    {
        public string state;

        /// <summary>
        /// Only records the state name; no animation plays, and layer and normalizedTime are
        /// ignored, unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
    }

    // A circle, of the radius the scene gives it.
    public class Collider2D : Component
    {
        public float radius = .5f;
    }
}
