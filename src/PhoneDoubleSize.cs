/*
 * On phone-sized screens, scales the object up in Awake. A GameObject with no ParticleSystem gets
 * its local x and y scale set to scaleAmount. Otherwise the particle start size is multiplied by
 * scaleAmount.
 */
using System;
using UnityEngine;

[AddComponentMenu("Tyrant/UI/Phone Double Size")]
public class PhoneDoubleSize : MonoBehaviour
{
    public float scaleAmount = 1.5f;

    public static bool isPhone
    {
        get
        { 
            // If Screen.dpi reports 0, the size is unknown and the screen is not treated as a
            // phone. Example: 1136x640 at 326 dpi gives about 3.48 by 1.96 inches, a diagonal of
            // about 4.0, so it counts as a phone.
            if(Screen.dpi > 0)
            {
                float width = Screen.width / Screen.dpi;
                float height = Screen.height / Screen.dpi;
                double diagonal = Math.Sqrt(Math.Pow(width, 2) + Math.Pow(height, 2));
                return( diagonal <= 7 );
            }
            return false;
        }
    }

    void Awake()
    {
        if(isPhone)
        {
            ParticleSystem particle = this.GetComponent<ParticleSystem>();
            if(particle == null)
            {
                this.gameObject.transform.localScale = new Vector3(scaleAmount, scaleAmount, 1);
            }
            else
            {
                particle.startSize *= scaleAmount;
            }
        }
    }
    
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
