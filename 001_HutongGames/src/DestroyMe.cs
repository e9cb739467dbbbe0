using UnityEngine;
using System.Collections;
using CoDe;

public class DestroyMe : Entity
{
    /**
     * Start the destroy process.
     * @param time The time in seconds 
     */
    public void StartProcess(float time)
    {
        // Started by name with the time as its argument. The checkpoint overrides are empty, so a
        // rollback does not bring the object back.
        StartCoroutine("DestroyProcess" , time);
    }
    
    /**
     * Wait the necessary time and does destroy this go.
     * @param time The time to wait in seconds
     */
    IEnumerator DestroyProcess(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    /**
     * @see Startup
     */
    public override void Startup()
    {
        //nothing
    }

    public override void CPCommit()
    {
        //nothing
    }

    public override void CPRollBack()
    {
        //nothing
    }
}
