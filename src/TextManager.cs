/*
 * Shows hint texts when the player comes near given objects. Each frame, every TextSpec compares
 * the horizontal distance between its connected object and the white player with its warning
 * range. Entering the range instantiates the text prefab under this object once, and leaving the
 * range destroys that instance. ResetTexts destroys the shown texts and clears the per-spec state
 * so texts can be created again; Instance points to the most recently awoken manager.
 */
using UnityEngine;

public class TextManager : MonoBehaviour
{
    public const int MAX_TEXTS = 10;

    [System.Serializable]
    public class TextSpec
    {
        public GameObject m_textPrefab;        
        public GameObject m_connectedObj;
        /// <summary>
        /// The range is in world units along x only, and the test is strict, so a distance exactly
        /// equal to it counts as out of range.
        /// </summary>
        public float m_warningRange;
        
        public bool m_isWithinRange
        {
            get;
            set;
        }

        /// <summary>
        /// Stops a new text being created every frame inside the range; only ResetTexts sets it
        /// back to false.
        /// </summary>
        public bool m_haveCreatedText
        {
            get;
            set;
        }

        public GameObject m_textObj
        {
            get;
            set;
        }
    }

    public TextSpec[] m_textSpec = new TextSpec[MAX_TEXTS];

    public static TextManager Instance = null;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ResetTexts();
    }

    public void ResetTexts()
    {
        // Expects every slot of m_textSpec to hold a TextSpec.
        foreach(var text in m_textSpec)
        {
            text.m_isWithinRange = false;
            text.m_haveCreatedText = false;
            if (text.m_textObj != null)
            {
                Destroy(text.m_textObj);
            }
            text.m_textObj = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var text in m_textSpec)
        {
            if (text.m_connectedObj == null)
            {
                continue;
            }

            Vector3 objetPosition = text.m_connectedObj.transform.position;
            Vector3 playerPosition = GjPlayerController.instance.playerWhite.transform.position;

            // Only x is compared; e.g. an object at x=12 and the player at x=9 gives 3, which is
            // inside a warning range of 5 whatever their heights.
            float distanceToObject = Mathf.Abs(objetPosition.x - playerPosition.x);
            text.m_isWithinRange = (distanceToObject < text.m_warningRange);

            if (!text.m_isWithinRange)
            {
                if (text.m_textObj != null)
                {
                    Destroy(text.m_textObj);
                }
            }
            else
            {
                if (!text.m_haveCreatedText)
                {
                    text.m_textObj = Instantiate(text.m_textPrefab);
                    text.m_textObj.transform.parent = this.transform;
                    text.m_haveCreatedText = true;
                }
            }
        }
    }


}
