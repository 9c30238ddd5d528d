/*
 * Tags element types with fixed integer codes, from Float at 0 up to Color at 7.
 */
using UnityEngine;
using System;

[Serializable]
public enum ArrayType {
    Float       = 0 , 
    Int32       = 1 , 
    Bool        = 2 , 
    String      = 3 , 
    Vector2     = 4 , 
    Vector3     = 5 , 
    Quaternion  = 6 , 
    Color       = 7
}
