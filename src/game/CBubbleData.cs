/*
 * Defines the data CBubble reads to fill and place its hover bubble, plus the E_PEOPLE_TYPE enum
 * with explicit values 0 to 5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ResourceValue = System.Collections.Generic.KeyValuePair<UnityEngine.Sprite, int>;

namespace game
{
    public enum E_PEOPLE_TYPE
    {
        E_WORKER = 0,
        E_BARD = 1,
        E_WIZARD = 2,
        E_COMANDER = 3,
        E_TIME = 4,
        E_COOK = 5,
    }

    public class BubbleInfo
    {
        public string title;
        public Vector2 position;
        public ResourceList needRes;
        public ResourceList needWorkers;
        public ResourceList incomRes;
        public bool isChoice;
        public E_PEOPLE_TYPE hero;
        public Sprite bigSprite;
        public Sprite buildingIncom;
        internal Sprite buildingSecondIncom;
        public string nowText;
        internal string nowSecondText;
        public string afterText;
        internal string afterSecondText;
        public int timesLeft;
        /// <summary>
        /// Seconds CBubble waits between ShowBubble and placing the bubble.
        /// </summary>
        public float deltaTime;
        public float complet;
        /// <summary>
        /// When set, CBubble calls it every frame for the progress bar's fill amount.
        /// </summary>
        public GetLoad getLoad;

        internal ResourceList needWorkersDeficit;

        /// <summary>
        /// Both constructors set resource lists to ResourceList.EmptyResourceList rather than null,
        /// a 0.2 s show delay, complet -1 and no getLoad, which keeps the progress bar hidden.
        /// buildingSecondIncom and the second texts stay null.
        /// </summary>
        public BubbleInfo()
        {
            // An empty rather than null title still lets CBubble.ShowBubble go ahead.
            title = string.Empty;
            position = Vector3.zero;
            needRes = ResourceList.EmptyResourceList;
            incomRes = ResourceList.EmptyResourceList;
            needWorkers = ResourceList.EmptyResourceList;
            needWorkersDeficit = ResourceList.EmptyResourceList;
            hero = E_PEOPLE_TYPE.E_WORKER;
            bigSprite = null;
            buildingIncom = null;
            nowText = "";
            afterText = "";
            deltaTime = .2f;
            complet = -1;
            getLoad = null;
        }
        /// <summary>
        /// Null need or income arguments become empty lists; the hero defaults to E_TIME here,
        /// unlike E_WORKER in the parameterless constructor.
        /// </summary>
        public BubbleInfo(string _title, Vector2 _position, ResourceList _needRes = null, ResourceList _incomRes = null,
            E_PEOPLE_TYPE _hero = E_PEOPLE_TYPE.E_TIME, Sprite _bigSprite = null)
        {
            title = _title;
            position = _position;
            needRes = _needRes == null ? ResourceList.EmptyResourceList : _needRes;
            incomRes = _incomRes == null ? ResourceList.EmptyResourceList : _incomRes;
            needWorkers = ResourceList.EmptyResourceList;
            needWorkersDeficit = ResourceList.EmptyResourceList;
            hero = _hero;
            bigSprite = _bigSprite;
            buildingIncom = null;
            nowText = "";
            afterText = "";
            deltaTime = .2f;
            complet = -1;
            getLoad = null;
        }
    }
}
