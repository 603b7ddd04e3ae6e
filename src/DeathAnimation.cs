/*
 * Plays the death sequence when deathEvent is raised. It takes control away from the player, waits
 * up to two seconds, fades the canvas group in, raises the room and player reset events, fades
 * back out and returns control. The wait can be cut short by pressing a direction or Escape. The
 * reset events are raised while the fader is fully opaque, which hides the swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeTec;

public class DeathAnimation : MonoBehaviour, IGameEventListener
{
    public GameEvent deathEvent;
    public GameEvent resetEvent;

    public GameEvent playerReset;
    public BoolVariable playerHasControl;

    public CanvasGroup fader;

    void OnEnable()
    {
        deathEvent.RegisterListener(this);
    }

    void OnDisable()
    {
        deathEvent.UnregisterListener(this);   
    }

    public void OnEventRaised()
    {
        StartCoroutine(DoDeath());   
    }

    IEnumerator DoDeath()
    {
        playerHasControl.value = false;

        float timer = 2f;
        // GetButtonDown is true only on the frame a button is pressed, so a single press of Up,
        // Left, Right, Down or Escape ends the wait at once.
        while (timer > 0 && !Input.GetButtonDown("Up")
                         && !Input.GetButtonDown("Left")
                         && !Input.GetButtonDown("Right")
                         && !Input.GetButtonDown("Down")
                         && !Input.GetButtonDown("Escape"))
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        yield return Tweening.UIFade(fader, 0, 1, 0.4f, Easing.EASE_QUAD_IN);
        resetEvent.Raise();
        playerReset.Raise();
        yield return Tweening.UIFade(fader, 1, 0, 0.4f, Easing.EASE_QUAD_IN);

        // Control is returned only after the second fade has finished.
        playerHasControl.value = true;
    }
}
