/*
 * A goods item that carries an extra-move amount in Count.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ExtraMoves : Goods
	{       
        public int Count;
	}
} 
