/*
 * Empty pool base class in the match-3 engine namespace, with no members.
 */
using UnityEngine;
namespace Match3Engine
{
	public class BasePool
	{
	}
}
