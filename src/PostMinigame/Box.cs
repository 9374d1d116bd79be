/*
 * A stackable box. Its first child marks the top, where the next box is parented, and its second
 * child holds the selection particles. Each frame a box with a local height above zero sinks by
 * one unit per second, so boxes settle after the one below is removed. Equality uses only the
 * sprite and colour captured by SetColor.
 */
using System;
using UnityEngine;

namespace PostMinigame
{
    public class Box : MonoBehaviour, IEquatable<Box>
    {
        [Serializable]
        private struct BoxType
        {
            public BoxType(SpriteRenderer rendere)
            {
                Sprite = rendere.sprite;
                Color = rendere.color;
            }
            public Sprite Sprite;
            public Color Color;
        }

        /// <summary>
        /// The local height of the top marker, used as this box's height when stacking.
        /// </summary>
        public float GetHeght() => transform.GetChild(0).localPosition.y;
        private Transform _up;
        private Action<Box> _onClick;
        private BoxType _type; 

        private void Awake() => _up = transform.GetChild(0);

        public void AddTo(Transform parent)
        {
            // Assigning the parent keeps the world position, so the next line snaps the box onto
            // its parent.
            transform.parent = parent;
            transform.localPosition = Vector3.zero;
        }
        public void AddTo(Box box) => AddTo(box._up);

        private void Update()
        {
            var hegth = transform.localPosition.y;
            if (hegth > 0)
            {
                // Taking the minimum stops the box exactly at zero instead of sinking below it.
                var delta = Math.Min(Time.deltaTime, hegth);
                transform.localPosition += Vector3.down * delta;
            }
        }


        public void SetColor(Color color)
        {
            var render = GetComponentInChildren<SpriteRenderer>();
            render.color = color;
            // The type is captured only after the colour is set, so the box must be coloured
            // before Equals or ShowOn give meaningful results.
            _type = new BoxType(render);
        }

        internal void ShowOn(SpriteRenderer renderer)
        {
            renderer.sprite = _type.Sprite;
            renderer.color = _type.Color;
        }

        public void Select(bool isSelected)
        {
            var particle = transform.GetChild(1).GetComponent<ParticleSystem>();
            if(isSelected)
            {
                particle.Play();
                return;
            }
            particle.Stop();
        }

        public void Activate(Action<Box> select) => _onClick = select;

        private void OnMouseDown() => _onClick(this);

        public void Delete()
        {
            // The box above is moved onto this box's parent with its world position kept, so it
            // falls into the freed space through Update.
            var box = _up.GetComponentInChildren<Box>();
            if(box != null)
                box.transform.parent = transform.parent;
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        /// <summary>
        /// Two different boxes with the same sprite and colour are equal. A null box compares
        /// unequal.
        /// </summary>
        public bool Equals(Box other) => _type.Equals(other?._type);

        public override string ToString() => _type.Color.ToString();
    }
}
