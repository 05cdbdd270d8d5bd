using UnityEngine;

/// <summary>
/// Plays the tank's jump, dash and force field effects on the test tank (temp_ms_test_jump) and
/// holds the projectile it fires.
/// </summary>
public class fxControllerTank : MonoBehaviour
{
    public GameObject massFXPrefabProjectile;

    private ParticleSystem dashFx;
    private GameObject forceFieldFx;

    public void jump()
    {
        EffectsManager.Spawn(EffectType.Jump, transform.position);
    }

    /// <summary>
    /// The dash trail is made once and replayed on later dashes.
    /// </summary>
    public void dash()
    {
        if (dashFx == null)
        {
            dashFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.DashTravelFx, transform.position, transform.rotation, transform).GetComponent<ParticleSystem>();
        }
        else
        {
            dashFx.Play();
        }
    }

    /// <summary>
    /// Switches the force field on and off.
    /// </summary>
    public void forcefield()
    {
        if (forceFieldFx == null)
        {
            forceFieldFx = Instantiate(PersistentSingleton<EffectsManager>.Instance.ForceFieldObject, transform, false);
        }
        else
        {
            forceFieldFx.SetActive(!forceFieldFx.activeSelf);
        }
    }
}
