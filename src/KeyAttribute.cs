/*
 * Attribute that tags its target with an integer key.
 */
using System;

public class KeyAttribute : Attribute
{
    public int Key;

    public KeyAttribute(int key)
    {
        this.Key = key;
    }
}
