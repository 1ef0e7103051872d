/*
 * Holds one slot each for a gun, a tool and a sword, and each item is spawned as a child of its
 * holder transform. Equipping a slot destroys the instance it held, then instantiates the new
 * item. Hold methods show or hide an equipped item, and Fire is passed on to the equipped gun.
 * Hold and Fire calls do nothing while their slot is empty.
 */
using UnityEngine;

public class HandsController : MonoBehaviour
{
    public Transform toolHolder;
    public Transform gunHolder;
    public Transform swordHolder;
    
    public Gun defaultGun;
    [HideInInspector]
    public Gun equippedGun;
    [HideInInspector]
    public GameObject equippedTool;
    [HideInInspector]
    public GameObject equippedSword;

    private void Awake()
    {
        // The default gun is equipped in Awake, before Start runs on scene objects.
        if(defaultGun)
            EquippedGun(defaultGun);
    }

    public void EquippedGun(Gun gun)
    {
        if(equippedGun)
            Destroy(equippedGun.gameObject);
        
        // Instantiating a Gun component clones its whole GameObject under gunHolder, and
        // equippedGun refers to the clone, not the prefab.
        equippedGun = Instantiate(gun, gunHolder);
    }

    public void EquippedTool(GameObject tool)
    {
        if (equippedTool)
            Destroy(equippedTool);
        
        equippedTool = Instantiate(tool, toolHolder);
    }

    public void EquippedSword(GameObject sword)
    {
        if (equippedSword)
            Destroy(equippedSword);
        
        equippedSword = Instantiate(sword, swordHolder);
    }
    
    public void Fire(Transform target)
    {
        if(equippedGun)
            equippedGun.Fire(target);
    }

    public void HoldGun(bool isHold)
    {
        if(equippedGun)
            equippedGun.gameObject.SetActive(isHold);
    }

    public void HoldTool(bool isHold) {
        if(equippedTool)
            equippedTool.SetActive(isHold);
    }
    
    public void HoldSword(bool isHold) {
        if(equippedSword)
            equippedSword.SetActive(isHold);
    }
}
