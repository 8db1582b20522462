namespace UiParticles
{
	/// <summary>
	/// Unity stores enum fields as ints, so reordering these members changes saved render modes.
	/// </summary>
	public enum UiParticleRenderMode
	{
		/// <summary>
		///   <para>Each particle is rendered aligned to the screen.</para>
		/// </summary>
		Billboard,
		/// <summary>
		///   <para>Each particle's X axis is oriented parallel to the direction the particle is moving.</para>
		/// </summary>
		StreachedBillboard,
		/// <summary>
		///   <para>Each particle is rendered as a mesh. </para>
		/// </summary>
		Mesh
	}
}
