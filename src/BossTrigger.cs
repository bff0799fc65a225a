/*
 * Starts the boss intro when the player enters this trigger. While CameraAreaManager reports a
 * transition, the collider is switched off on enter and back on on exit.
 */
using UnityEngine;

public class BossTrigger : MonoBehaviour 
{
    private void Update()
    {
        if (CameraAreaManager.instance.isOnTransitionEnter){
            collider2D.enabled = false;
        }
        else if (CameraAreaManager.instance.isOnTransitionExit){
            collider2D.enabled = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player")){
            // 關門進場
            PlayCore.instance.StartBossIntroEvent();
            // Disabling the collider stops the intro from starting again until Reset or a
            // transition exit turns it back on.
            collider2D.enabled = false;
        }
    }

    public void Reset()
    {
        collider2D.enabled = true;
    }
}
