/*
 * Base for special spawners: enemyID defaults to 2001, and Spawn does nothing unless overridden.
 */
using Redcode;
using UnityEngine;

public abstract class SpecialSpawnerBase
{
    public virtual int enemyID{
        get{
            return 2001;
        }
    }

    public virtual void Spawn(SpawnerInfo info){
        
    }
}
