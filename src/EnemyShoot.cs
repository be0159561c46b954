using System;
using UnityEngine;

/// <summary>
/// 远程敌人的射击
/// </summary>
public class EnemyShoot : MonoBehaviour
{
    public void Shoot(EnemyControll enemy)
    {
        throw new NotImplementedException();
    }
}
