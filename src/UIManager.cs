/*
 * Drives the menu screens through a GjStateMachine whose integer states index both m_guiStates and
 * m_menuPrefabs, so both arrays must follow the order of the GjGuiStateType values. SetState and
 * GoBack only hand the machine a next state, and the machine is updated every frame. Because this
 * object is its IStateHandler, HandleState forwards the enter, update and exit events to the
 * current GUIState and to the GUIScreenBase on that state's menu object. OpenMenu and CloseMenu
 * create, reuse, hide or destroy one menu instance per state type. Only the first UIManager
 * survives, and it persists across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour, IStateHandler
{
    /// <summary>
    /// Holds state indices as ints; int.MinValue means there is no state, which the properties
    /// below check for.
    /// </summary>
    private GjStateMachine m_stateMachine;

    //Associate each menu prefab with a statebackground
    private GUIState[] m_guiStates = new GUIState[]
    {
        new GUIStateMainMenu(),
        new GUIStateIngamePauseMenu(),
        new GUIStateLevelResultScreen(),
        new GUIStateIngame(),
        new GUIStateDeathResultScreen(),
        new GUIStateSaveMe(),
        new GUIStateLeaderboardPopup(),
        new GUIStateDebugMenu(),
        new GUIStateCreditsPopup(),
        new GUIStateFeedbackPopup(),
        new GUIStateLoginPopup(),
        new GUIStateShopPopup(),
        new GUIStateReminderPopup()
    };

    //Prefabs for active menus and their buttons
    public GameObject[] m_menuPrefabs = new GameObject[(int)GjGuiStateType.maxStates];

    //Currently opened guiStateTypes and associated Gameobjects.
    private Dictionary<GjGuiStateType, GameObject> m_statesMenuDB = new Dictionary<GjGuiStateType, GameObject>();




    
    public GUIState CurrentGUIState
    {
        get
        {
            // Any other state value must be a valid index into m_guiStates.
            if(m_stateMachine.State == int.MinValue)
                return null;
            return m_guiStates[m_stateMachine.State];
        }
    }

    public GUIState previousGUIState
    {
        get
        {
            if(m_stateMachine.PreviousState == int.MinValue)
                return null;
            return m_guiStates[m_stateMachine.PreviousState];
        }
    }

     public GUIState nextGUIState
    {
        get
        {
            if(m_stateMachine.NextState == int.MinValue)
                return null;
            return m_guiStates[m_stateMachine.NextState];
        }
    }

    private static UIManager m_instance = null;


    public static UIManager Instance
    {
        get{return m_instance;}
    }



    public GameObject GetMenuFromStateType(GjGuiStateType menuType)
    {
        GameObject ret = null;
        // TryGetValue leaves ret null on a miss; an entry whose menu was destroyed still maps to
        // that object, and Unity's null comparison treats it as null.
        if(m_statesMenuDB.TryGetValue(menuType, out ret))
            return ret;
        return null;
    }

    public void OpenMenu(GjGuiStateType guiStateType)
    {
        // The key is first added with null, so the creation branch below handles both new types
        // and types whose menu was destroyed.
        if(!m_statesMenuDB.ContainsKey(guiStateType))
        {
            m_statesMenuDB.Add(guiStateType, null);
        }

        if(m_statesMenuDB[guiStateType] == null)
        {
            // NGUITools.AddChild instantiates the prefab, chosen by the enum's integer value, as a
            // child of this object.
            GameObject obj = NGUITools.AddChild(this.gameObject, m_menuPrefabs[(int)guiStateType]);
            m_statesMenuDB[guiStateType] = obj;
        }
        else
        {
            // A menu that exists but is hidden is reactivated instead of instantiating a second
            // copy.
            m_statesMenuDB[guiStateType].SetActive(true);
        }
    }

    public void CloseMenu(GjGuiStateType guiStateType, bool destroy = true)
    {
        if(m_statesMenuDB.ContainsKey(guiStateType))
        {            
            // Destroy leaves the dictionary entry in place; the next OpenMenu sees it as null and
            // builds a fresh instance.
            if(destroy)
            {
                Debug.Log("Destroing " + guiStateType.ToString());
                Destroy(m_statesMenuDB[guiStateType]);
            }
            else
            {
                m_statesMenuDB[guiStateType].SetActive(false);
            }
        }
    }
    
    public void SetState(GjGuiStateType guiStateType)
    {
        // Requesting the state that is already current does nothing; otherwise the change is
        // handed to the machine, which this object updates every frame.
        if(m_stateMachine.State != (int)guiStateType)
        {
            m_stateMachine.SetNextState((int)guiStateType);
        }
    }


    public void GoBack()
    {
        if(m_stateMachine.PreviousState != int.MinValue)
        {
            m_stateMachine.SetNextState(m_stateMachine.PreviousState);
        }
    }

    void Awake()
    {
        // A second UIManager, e.g. from reloading a scene that contains one, destroys its whole
        // GameObject and leaves the first one in charge.
        if(m_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(this.gameObject);


                m_stateMachine = new GjStateMachine();
                // Starts at the main menu, which is the first entry of m_guiStates.
                m_stateMachine.SetInitialState((int)GjGuiStateType.main_menu);
                m_stateMachine.SetStateHandler(this);

    }

	// Update is called once per frame
	void Update ()
    {        
        m_stateMachine.Update();
	}

    public void HandleState(StateParameter sParam)
    {
        HandleGuiState(sParam);
    }

    public GjGuiStateType GetState()
    {
        return (GjGuiStateType)m_stateMachine.State;
    }

    void HandleGuiState(StateParameter sParam)
    {
        GUIState state = CurrentGUIState;

        if(state != null)
        {
            // On enter, the state logic runs before the screen hook; on exit, the screen hook runs
            // before the state logic.
            if (sParam.Entered)
            {                
                state.OnEnter(sParam);

                GameObject go = this.GetMenuFromStateType(state.StateType());
                if(go != null)
                {
                    GUIScreenBase screenBase = go.GetComponent<GUIScreenBase>();
                    if(screenBase != null)
                    {
                        screenBase.OnScreenEnter();
                    }
                }
            }   
            else if (sParam.Updated)
            {
                state.OnUpdate();

                GameObject go = this.GetMenuFromStateType(state.StateType());
                if(go != null)
                {
                    GUIScreenBase screenBase = go.GetComponent<GUIScreenBase>();
                    if(screenBase != null)
                    {
                        screenBase.OnScreenUpdate();
                    }
                }
            }
            else if (sParam.Exited)
            {
                GameObject go = this.GetMenuFromStateType(state.StateType());
                if(go != null)
                {
                    GUIScreenBase screenBase = go.GetComponent<GUIScreenBase>();
                    if(screenBase != null)
                    {
                        screenBase.OnScreenExit();
                    }
                }

                state.OnExit(sParam);
            }
        }
    }
}
