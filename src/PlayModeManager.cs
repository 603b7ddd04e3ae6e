/*
 * Switches the level between test play and editing in response to two game events, each wrapped in
 * a MethodEvent adapter. Test mode enables the player, hides the editor, clears the static relic
 * and visited-room lists, stashes the world, zeroes resetVars and raises the room init and save
 * events. Edit mode unstashes the world and disables the player. Both modes cross-fade the two HUD
 * canvas groups over 0.25 seconds, retarget one menu button to the opposite event, and swap which
 * menu options are disabled. Awake disables editDisableButtons, which matches edit mode as the
 * starting state.
 */
using UnityEngine;
using TaldeTec;

public class PlayModeManager : MonoBehaviour
{
    public PlayerController playerController;
    public EditController editController;
    public WorldSerialization worldSerializer;
    public IntVariable[] resetVars;
    public GameEvent initRoomEvent;
    public GameEvent saveRoomEvent;

    public GameEvent startTestEvent;
    public GameEvent startEditEvent;

    public CanvasGroup gameHUD;
    public CanvasGroup editHUD;

    public MenuController testButtonMenu;
    public int testButtonIndex;
    public int[] editDisableButtons;
    public int[] testDisableButtons;

    /// <summary>
    /// The adapters are built once in Awake so that OnDisable unregisters the same instances that
    /// OnEnable registered.
    /// </summary>
    MethodEvent startTestMethod;
    MethodEvent startEditMethod;

    Coroutine gameHUDFadeCor;

    void Awake()
    {
        startTestMethod = new MethodEvent(StartTest);
        startEditMethod = new MethodEvent(StartEdit);

        foreach(int i in editDisableButtons)
        {
            testButtonMenu.options[i].disabled = true;
        }
    }

    void OnEnable()
    {
        startTestEvent.RegisterListener(startTestMethod);
        startEditEvent.RegisterListener(startEditMethod);
    }

    void OnDisable()
    {
        startTestEvent.UnregisterListener(startTestMethod);
        startEditEvent.UnregisterListener(startEditMethod);
    }

    public void StartTest()
    {
        playerController.enabled = true;
        editController.gameObject.SetActive(false);
        RelicTile.gemsGot.Clear();
        ScoreTracker.visitedRooms.Clear();
        // The edit-time world is stashed before play changes it, so that StartEdit's UnstashWorld
        // can bring it back.
        worldSerializer.StashWorld();
        foreach(IntVariable v in resetVars)
        {
            v.value = 0;
        }
        initRoomEvent.Raise();
        saveRoomEvent.Raise();

        // Any fade still running is stopped so that two coroutines never write the HUD alphas at
        // once when modes are switched quickly.
        if (gameHUDFadeCor != null)
        {
            StopCoroutine(gameHUDFadeCor);
        }
        // The lambda receives the tween value t. It raises gameHUD's alpha with t and lowers
        // editHUD's alpha with 1 - t.
        gameHUDFadeCor = StartCoroutine(Tweening.Action((float t) => 
        {
            gameHUD.alpha = t;
            editHUD.alpha = 1f - t;
        }, 0.25f));
        // One menu button acts as a toggle. Its label and event are swapped so the next press
        // calls the other mode.
        testButtonMenu.options[testButtonIndex].buttonText.text = "Edit Level";
        testButtonMenu.options[testButtonIndex].gameEvent = startEditEvent;
        foreach(int i in testDisableButtons)
        {
            testButtonMenu.options[i].disabled = true;
        }
        foreach (int i in editDisableButtons)
        {
            testButtonMenu.options[i].disabled = false;
        }
    }

    public void StartEdit()
    {
        worldSerializer.UnstashWorld();
        RelicTile.gemsGot.Clear();
        ScoreTracker.visitedRooms.Clear();
        playerController.enabled = false;
        // This halts any coroutines the player controller left running during test play.
        playerController.StopAllCoroutines();
        editController.gameObject.SetActive(true);
        
        if(gameHUDFadeCor != null)
        {
            StopCoroutine(gameHUDFadeCor);
        }
        gameHUDFadeCor = StartCoroutine(Tweening.Action((float t) => 
        {
            gameHUD.alpha = 1f - t;
            editHUD.alpha = t;
        }, 0.25f));
        testButtonMenu.options[testButtonIndex].buttonText.text = "Test Play";
        testButtonMenu.options[testButtonIndex].gameEvent = startTestEvent;
        foreach (int i in testDisableButtons)
        {
            testButtonMenu.options[i].disabled = false;
        }
        foreach (int i in editDisableButtons)
        {
            testButtonMenu.options[i].disabled = true;
        }
    }

    /// <summary>
    /// Wraps a plain Action so it can be registered as an IGameEventListener.
    /// </summary>
    class MethodEvent : IGameEventListener
    {
        readonly System.Action method;
        public MethodEvent(System.Action method)
        {
            this.method = method;
        }
        public void OnEventRaised()
        {
            method.Invoke();
        }
    }
}
