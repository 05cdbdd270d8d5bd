/*
 * Each time the object is enabled, switches its Animator to the state named stateName; it logs an
 * error instead when that state is missing or there is no Animator.
 */
using UnityEngine;

// solves problem when animation 'open' state plays too early on start
[RequireComponent(typeof(Animator))]
public class ResetAnimationOnEnable : MonoBehaviour
{
   private Animator animator;
   public string stateName = "open";


   void Awake()
   {
      animator = GetComponent<Animator>();
   }

   void OnEnable()
   {
      if (animator)
      {
         // Only layer 0 is searched, using the hashed state name.
         if (animator.HasState(0, Animator.StringToHash(stateName)))
         {
            animator.Play(stateName);
         }
         else
         {
            Debug.LogError("ResetAnimationOnEnable: '" + stateName + "' state doesn't exist in the Animator!");
         }
      }
      else
      {
         Debug.LogError("ResetAnimationOnEnable: there is no Animator!");
      }
   }
}
