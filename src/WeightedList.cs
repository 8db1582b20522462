/*
 * List of weight-carrying items that offers weighted and uniform random picks. The weights are
 * cached in a non-serialized array that Init builds from each item's Weight.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class WeightedList<T> : List<T> where T : IWeightObject
{
	[NonSerialized]
	private float[] _weights;
	private void Init()
	{
		_weights = new float[base.Count];
		for (int i = 0; i < base.Count; i++)
		{
			_weights[i] = base[i].Weight;
		}
	}
	/// <summary>
	/// Weights are read into the cache once and reused while the item count stays the same.
	/// </summary>
	public T GetRandomWeightedItem()
	{
		// Only a change in count triggers Init, so weights edited in place, or items replaced at
		// the same count, keep using the old cached weights.
		if (_weights == null || _weights.Length != base.Count)
		{
			Init();
		}
		int index = RandFuncs.Sample(_weights);
		return base[index];
	}
	public T GetRandomItem()
	{
		if (_weights == null || _weights.Length != base.Count)
		{
			Init();
		}
		// Uniform pick over all items; the weights play no part.
		int index = RandFuncs.RndRange(base.Count);
		return base[index];
	}
	public T GetRandomWeightedItem(out int index)
	{
		if (_weights == null || _weights.Length != base.Count)
		{
			Init();
		}
		index = RandFuncs.Sample(_weights);
		return base[index];
	}
	public T GetRandomItem(out int index)
	{
		if (_weights == null || _weights.Length != base.Count)
		{
			Init();
		}
		index = RandFuncs.RndRange(base.Count);
		return base[index];
	}
}
