// Stands in for the Unity engine, which is not rebuilt here: the values, services and components
// that the game's scripts call. There is no physics, path finding, animation or sound device:
// components keep what is set on them, and the audio source writes each clip's name out.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt(new Vector3(a.x - b.x, a.y - b.y, a.z - b.z).sqrMagnitude);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// Nothing here turns, so a rotation is only handed on.
    /// </summary>
    public struct Quaternion
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return min < max ? _random.Next(min, max) : min;
        }

        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Finds no path and does not move: it keeps its destination and whether it is stopped.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed;

        public float stoppingDistance;

        public Vector3 destination { get; private set; }

        public bool isStopped { get; private set; }

        public bool isOnNavMesh
        {
            get { return true; }
        }

        public bool pathPending
        {
            get { return false; }
        }

        public bool hasPath
        {
            get { return false; }
        }

        public Vector3 velocity
        {
            get { return Vector3.zero; }
        }

        public float remainingDistance
        {
            get { return Vector3.Distance(transform.position, destination); }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void Stop()
        {
            isStopped = true;
        }

        public void Resume()
        {
            isStopped = false;
        }
    }

    public class Animator : Behaviour
    {
        public bool applyRootMotion;

        public static int StringToHash(string name)
        {
            return name.GetHashCode();
        }

        public void SetTrigger(int id)
        {
        }
    }

    public enum RigidbodyConstraints
    {
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;

        public bool freezeRotation;

        public bool isKinematic;

        public RigidbodyConstraints constraints;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine(clip.name);
        }
    }
}
