using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton holding a shared list of particle systems.
/// </summary>
public class ParticleController : MonoSingleton<ParticleController>
{
	public List<ParticleSystem> particles;
}
