/*
 * Property attribute that carries which transform value a field relates to: world or local
 * position, rotation or scale. The parameterless constructor leaves Position, the first value.
 */
using System;
using UnityEngine;

public class DropPropertyAttribute : PropertyAttribute
{
    public enum Type { Position, Rotation, LossyScale, LocalPosition, LocalRotation, LocalScale }
    public Type type;
    public DropPropertyAttribute()
    {
    }

    public DropPropertyAttribute(Type _type)
    {
        type = _type;
    }
}
