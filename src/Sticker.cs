/*
 * Adds nothing to EnemyBase; all of its behaviour comes from the base class.
 */
using UnityEngine;

public class Sticker : EnemyBase
{
}
