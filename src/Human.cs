/*
 * A living entity that adds nothing to the LivingEntity base.
 */
using UnityEngine;

public class Human : LivingEntity
{

}
