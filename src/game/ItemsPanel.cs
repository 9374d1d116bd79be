/*
 * Base for hover panels of item images. A subclass registers named groups with Addgroup, then
 * calls PanelAwake. PanelAwake fills each group from the Images under the child of that name,
 * finds the Tip child and makes the first group the hoverable Items. Mouse handlers map an Image
 * to its index and forward to virtual Panel hooks, while the tip moves to the hovered image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public abstract class ItemsPanel : MonoBehaviour
    {
        /// <summary>
        /// Only used until PanelAwake, which clears it.
        /// </summary>
        private List<KeyValuePair<string, List<Image>>> groupsAndNames = new List<KeyValuePair<string, List<Image>>>();

        protected void Addgroup(string name, List<Image> group)
        {
            groupsAndNames.Add(new KeyValuePair<string, List<Image>>(name, group));
        }

        protected List<Text> TipTexts = new List<Text>();
        protected List<Image> Items;

        protected GameObject Tip;

        private int lastIndex = 0;

        protected bool isFirstEnable = true;

        public float itemSize;

        protected void PanelAwake()
        {
            foreach (var group in groupsAndNames)
            {
                var groupTransform = transform.Find(group.Key);
                if (groupTransform != null)
                {
                    // Group lists are filled in place, so the list passed to Addgroup is the one
                    // the subclass keeps; a missing child leaves it empty.
                    group.Value.AddRange(groupTransform.GetComponentsInChildren<Image>());
                }
            }
            var tipTransform = transform.Find("Tip");
            // A Tip child is required, and PanelAwake hides it right away.
            Tip = tipTransform.gameObject;
            TipTexts.AddRange(tipTransform.GetComponentsInChildren<Text>());
            OnMouseExit();
            if (groupsAndNames.Count > 0)
            {
                Items = groupsAndNames[0].Value;
            }
            groupsAndNames.Clear();
        }

        void OnEnable()
        {
            // The first enable comes before Start, which runs PanelOnEnable itself; later enables
            // call it here.
            if (isFirstEnable)
            {
                return;
            }
            PanelOnEnable();
        }

        void Start()
        {
            isFirstEnable = false;
            PanelOnEnable();
        }

        public void OnMouseExitImage()
        {
            OnMouseExit();
            // PanelOnMouseExit runs twice here, once inside OnMouseExit and once directly, so
            // overrides should tolerate repeats.
            PanelOnMouseExit();
        }

        public void OnMouseDownImage(Image curent)
        {
            int index = getIndexByImage(curent);
            if (index < 0)
            {
                return;
            }
            PanelOnMouseDown(index);
        }

        public void OnMouseOverImage(Image curent)
        {
            int index = getIndexByImage(curent);
            if (index < 0)
            {
                return;
            }
            // Moving to another item first hides the tip and runs the exit hook for the old one.
            if (lastIndex != index)
            {
                OnMouseExit();
            }

            ShowTip(curent.transform.position);
            PanelOnMouseOver(index);

            lastIndex = index;
        }

        private int getIndexByImage(Image image)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] == image)
                {
                    return i;
                }
            }
            // Returns -1 when the image is not in Items, which makes the handlers ignore it.
            return -1;
        }

        internal virtual void ShowTip(Vector3 position)
        {
            if (Tip == null)
            {
                return;
            }
            Tip.transform.position = position;
            Tip.gameObject.SetActive(true);
        }

        internal virtual void OnMouseExit()
        {
            Tip.gameObject.SetActive(false);

            PanelOnMouseExit();
        }

        internal virtual void PanelOnEnable()
        {

        }

        internal virtual void PanelOnMouseOver(int index)
        {

        }

        internal virtual void PanelOnMouseDown(int index)
        {

        }

        internal virtual void PanelOnMouseExit()
        {

        }
    }
}
