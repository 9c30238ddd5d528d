/*
 * Serializable named levels, valued one to thirty in declaration order.
 */
using System;

[Serializable]
public enum Level
{
    /// <summary>
    /// Counting starts here, so the default value zero matches no member.
    /// </summary>
    Single = 1,
    Double,
    Triple,
    Quad,
    Penta,
    Hex,
    Octa,
    Nano,
    Quantum,
    Brave,
    Elegant,
    Ceremonial,
    Impressive,
    Splendid,
    Marvelous,
    Awesome,
    Force,
    Mighty,
    Dominant,
    Sovereign,
    Noble,
    Diabolic,
    Vile,
    Vicious,
    Wicked,
    Heartless,
    Supreme,
    Regal,
    Infernal,
    Majestic,
}
