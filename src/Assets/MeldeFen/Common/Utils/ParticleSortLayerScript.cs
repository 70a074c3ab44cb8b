/*
 * On Start, moves the renderer of the attached ParticleSystem to the "Foreground" sorting layer;
 * it needs a ParticleSystem on the same object.
 */
using UnityEngine;


namespace Assets.MeldeFen.Common.Utils
{
	public class ParticleSortLayerScript : MonoBehaviour 
    {
        
		void Start () 
        {
            ParticleSystem parSys = GetComponent<ParticleSystem>();
            Renderer rend = parSys.GetComponent<Renderer>();
            rend.sortingLayerName = "Foreground";
            
		}
	}
}
