/*
 * Any trigger entry hides this object and turns on every listed object, so it acts once until
 * enabled again.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitToShowOther : MonoBehaviour
{
    public List<GameObject> toShowList;
    private void OnTriggerEnter(Collider other)
    {
        gameObject.SetActive(false);
        foreach (var item in toShowList)
        {
            item.SetActive(true);
        }
    }
}
