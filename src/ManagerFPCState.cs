/*
 * Switches the first-person controller between movement modes chosen by buttons. Update eases the
 * CharacterController height toward the selected mode's height every frame. Only once the height
 * arrives does it apply that mode's speed and animation speed and record the mode in
 * lastTypeMoving.
 */
using UnityEngine;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;

public class ManagerFPCState : MonoBehaviour
{
    public enum TypeMoving
    {
        Idle,
        Run,
        Walk,
        Stealthily,
        Crawl
    };

    [System.Serializable]
    public class DataMoving
    {
        public TypeMoving typeMoving;

        public CharacterController capsuleCollider;
        
        public float animationSpeed;
        public float speed = 1.0f;
        public float height = 1.0f;

        /// <summary>
        /// Moves at most Time.deltaTime per frame, about one unit per second, and snaps within 0.1.
        /// Example: 2.0 to 1.0 takes roughly 0.9 seconds, then snaps.
        /// </summary>
        public bool SetHeight(DataMoving dataMoving)
        {
            capsuleCollider.height = Mathf.MoveTowards(capsuleCollider.height, height, Time.deltaTime);

            if (Mathf.Abs(capsuleCollider.height - height) <= 0.1f){
                capsuleCollider.height = height;
                return true;
            }

            return false;
        }
    };

    public FirstPersonController firstPersonController;
    public int currentTypeMoving;

    public DataMoving[] dataMoving;

    int lastTypeMoving = 0;

    public DataMoving CurrentState
    {
        get {
            return dataMoving[currentTypeMoving];
        }
    }

    void Update()
    {
        if(lastTypeMoving != currentTypeMoving)
        {
            if (dataMoving[currentTypeMoving].SetHeight(dataMoving[currentTypeMoving]))
            {
                lastTypeMoving = currentTypeMoving;

                firstPersonController.Speed = dataMoving[currentTypeMoving].speed;
                firstPersonController.AnimSpeed = dataMoving[currentTypeMoving].animationSpeed;
            }
        }
    }

    /// <summary>
    /// These indexes select dataMoving elements by array position; the typeMoving field inside each
    /// element is not consulted.
    /// </summary>
    public void OnBtnClickSetIdle()
    {
        currentTypeMoving = 0;
    }

    public void OnBtnClickSetCrawl()
    {
        currentTypeMoving = 1;
    }

    public void OnBtnClickSetStealthily()
    {
        currentTypeMoving = 2;
    }

    public void OnBtnClickSetWalk()
    {
        currentTypeMoving = 3;
    }

    public void OnBtnClickSetRun()
    {
        currentTypeMoving = 4;
    }
}
