// Stand-in for UnityEngine.UI, UnityEngine.AI and UnityEngine.SceneManagement: the members src/ calls.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1;
        float _value;
        public float value { get { return _value; } set { _value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight toward its destination at speed; no navigation mesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 destination;
        public Vector3 velocity { get; private set; }

        /// <summary>
        /// Always returns true, while Unity's returns false when the destination cannot be
        /// requested.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }

        internal void Step(float dt)
        {
            Vector3 to = destination - transform.position;
            to.y = 0;
            if (isStopped || to.magnitude <= Math.Max(stoppingDistance, 0.01f) || dt <= 0) { velocity = Vector3.zero; return; }
            float stepLength = Math.Min(speed * dt, to.magnitude);
            velocity = to.normalized * speed;
            transform.position += to.normalized * stepLength;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation
    {
        /// <summary>
        /// Never set here, so the operation stays not done, while Unity sets it when the load
        /// finishes.
        /// </summary>
        public bool isDone;
    }

    /// <summary>The host registers a builder per build index (Engine.RegisterScene); the load runs
    /// at the end of the frame.</summary>
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex);
            return new AsyncOperation();
        }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
    }
}
