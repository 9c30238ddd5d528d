using System;
/// <summary>
/// REGLA: Para anadir enemigos hay que hacerlo todo siempre al final.
/// Si se anade un enemigo en mitad, peta el archivo EnemyDB.csv, porque el primer numero es el ID del enemigo!!
/// </summary>
[Serializable]
public enum EnemyID
{
    /// <summary>
    /// Members are numbered by position from zero, so new enemies go only at the end to keep stored
    /// IDs valid.
    /// </summary>
    SpiderMineTiny,
    SpiderMineSmall,
    SpiderMineMedium,
    SpiderMineLarge,
    Drone,
    Minion,
    Assassin,
    Brute,
    SpiderBoss,
    MechBoss,
    TurretBoss,
    Destroyer
}
