/*
 * Pulses a sprite's alpha between about 0 and 0.7 at a random per-frame step of 0.005 to 0.01, so
 * at 0.01 one sweep takes about 70 frames.
 */
using UnityEngine;

public class GodRay : MonoBehaviour 
{
    SpriteRenderer sp;
    Color color;
    float alfa=0f;
    float speed;
    float dir = 1f;
    
    void Awake()
    {
        sp = GetComponent<SpriteRenderer>();
        if(sp == null)
        {
            Destroy(this);
            return;
        }
        speed = UnityEngine.Random.Range(0.005f,0.01f);
        color = sp.color;
    }
    void Update()
    {
        alfa += dir*speed;
        color.a = alfa;
        sp.color = color;
        
        if(alfa>0.7f || alfa < 0f)
        {
            dir *= -1f;
        }
    }
}
