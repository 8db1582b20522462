/*
 * Starts the listed particle systems, either all at once or one by index; PlayByIndex ignores
 * out-of-range indices and empty slots.
 */
using UnityEngine;

public class ParticlePlay : MonoBehaviour
{
    [SerializeField]
    public ParticleSystem[] particleSystems;
 
    public void Play()
    {
        foreach(var particleSystem in particleSystems)
        {
            particleSystem.Play();
        }
    }
    
    public void PlayByIndex(int index)
    {
        if(index < particleSystems.Length && index >= 0 && particleSystems[index]!=null)
        {
            particleSystems[index].Play();
        }
    }
}
