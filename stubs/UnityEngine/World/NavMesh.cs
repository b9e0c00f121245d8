// Stand-in for the Unity engine, not Unity's code: the baked NavMesh as named areas made of boxes (given by the host),
// NavMeshAgent walking straight to its destination, and NavMeshHit/NavMeshPath. In namespace UnityEngine, as the game's Unity version had them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
    }

    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2,
    }

    public class NavMeshPath
    {
        internal Vector3 m_End;

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        private static readonly List<string> AreaNames = new List<string> { "Walkable" };
        private static readonly List<KeyValuePair<int, Bounds>> Boxes = new List<KeyValuePair<int, Bounds>>();

        // stand-in: adds a box of walkable surface to the named area (what baking the scene would give).
        public static void AddArea(string areaName, Bounds box)
        {
            if (!AreaNames.Contains(areaName)) AreaNames.Add(areaName);
            Boxes.Add(new KeyValuePair<int, Bounds>(AreaNames.IndexOf(areaName), box));
        }

        // stand-in: (Unity API, used by the host alone) the host calls it before adding a scene's areas.
        public static void RemoveAllNavMeshData()
        {
            Boxes.Clear();
        }

        // The area's index (area names: "Walkable" = 0, then in the order the host adds them); -1 when unknown.
        public static int GetAreaFromName(string areaName)
        {
            return AreaNames.IndexOf(areaName);
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            Vector3 point;
            if (!Nearest(sourcePosition, areaMask, out point) || Vector3.Distance(point, sourcePosition) > maxDistance) return false;
            hit.position = point;
            hit.hit = true;
            return true;
        }

        // The nearest point inside a box of an area in the mask.
        internal static bool Nearest(Vector3 p, int areaMask, out Vector3 nearest)
        {
            nearest = Vector3.zero;
            float best = float.PositiveInfinity;
            foreach (KeyValuePair<int, Bounds> box in Boxes)
            {
                if ((areaMask & (1 << box.Key)) == 0) continue;
                Vector3 point = box.Value.ClosestPoint(p);
                float distance = Vector3.Distance(point, p);
                if (distance < best)
                {
                    best = distance;
                    nearest = point;
                }
            }
            return best < float.PositiveInfinity;
        }
    }

    // Walks straight to its destination at speed, facing where it walks; on the NavMesh when within 1 m of an area box.
    public class NavMeshAgent : Behaviour
    {
        private const float OnMeshDistance = 1f;

        public float speed = 3.5f;
        public bool autoTraverseOffMeshLink = true;
        [NonSerialized] private bool m_HasPath;
        [NonSerialized] private bool m_Stopped;
        [NonSerialized] private Vector3 m_Destination;

        public Vector3 velocity { get; set; }

        public bool isOnOffMeshLink
        {
            get { return false; }
        }

        public bool isOnNavMesh
        {
            get
            {
                Vector3 point;
                return isActiveAndEnabled && NavMesh.Nearest(transform.position, NavMesh.AllAreas, out point) && Vector3.Distance(point, transform.position) <= OnMeshDistance;
            }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        // The destination is the nearest NavMesh point to target.
        public bool SetDestination(Vector3 target)
        {
            Vector3 point;
            if (!isOnNavMesh || !NavMesh.Nearest(target, NavMesh.AllAreas, out point)) return false;
            m_Destination = point;
            m_HasPath = true;
            return true;
        }

        // Complete when target is on the NavMesh, partial (to the nearest point) when not.
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            Vector3 point;
            path.status = NavMeshPathStatus.PathInvalid;
            if (!isOnNavMesh || !NavMesh.Nearest(targetPosition, NavMesh.AllAreas, out point)) return false;
            path.m_End = point;
            path.status = Vector3.Distance(point, targetPosition) <= OnMeshDistance ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path.status == NavMeshPathStatus.PathInvalid) return false;
            m_Destination = path.m_End;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
        }

        public void Stop()
        {
            m_Stopped = true;
        }

        public void Resume()
        {
            m_Stopped = false;
        }

        private void OnDisable()
        {
            m_HasPath = false;
            velocity = Vector3.zero;
        }

        private void Update()
        {
            Vector3 position = transform.position;
            Vector3 toGo = m_Destination - position;
            float step = speed * Time.deltaTime;
            if (!m_HasPath || m_Stopped || toGo.magnitude <= step)
            {
                if (m_HasPath && !m_Stopped) transform.position = m_Destination;
                velocity = Vector3.zero;
                return;
            }
            Vector3 dir = toGo.normalized;
            transform.position = position + dir * step;
            velocity = dir * speed;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (flat != Vector3.zero) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
