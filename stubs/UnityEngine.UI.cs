// Stand-in for Unity's UI and event parts (namespaces UnityEngine.UI and UnityEngine.Events): only
// the members that the game's scripts and player/ call. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Skips a listener whose target is a destroyed object, as the engine does.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                if (call.Target is not Object target || target)
                {
                    call();
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color32 color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        internal override Component Clone()
        {
            Button copy = (Button)base.Clone();
            copy.onClick = new UnityEvent();
            return copy;
        }
    }

    /// <summary>Places its children in rows of constraintCount cells, left to right, top down.</summary>
    public class GridLayoutGroup : Behaviour
    {
        public int constraintCount = 2;
        public Vector2 cellSize = Vector2.one, spacing;

        internal Vector3 Cell(int index)
        {
            Vector3 origin = transform.position;
            return new Vector3(origin.x + index % constraintCount * (cellSize.x + spacing.x), origin.y - index / constraintCount * (cellSize.y + spacing.y), origin.z);
        }
    }
}
