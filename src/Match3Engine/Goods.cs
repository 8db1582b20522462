/*
 * Empty base type that goods items such as ExtraMoves derive from.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Goods
    {
    }
}
