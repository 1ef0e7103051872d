/*
 * Keeps at most one pet attached to the player, spawned from a prefab chosen by name. The name is
 * saved under "PartyPetName" so Start can recreate the pet on the next run. CreatePet and
 * DestroyPet keep currentPet, partyPetName and the saved key in step, and the IsParty and
 * IsSamePet queries read that state for the menu.
 */
using UnityEngine;

public class PetManager : MonoBehaviour
{
    private static PetManager instance;  
    public GameObject currentPet;
    public GameObject[] petPrefabs;

    private string partyPetName = string.Empty;

    public static PetManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Found by the scene object name "PetManager" on first access and cached after
                // that.
                instance = GameObject.Find("PetManager").GetComponent<PetManager>();
            }
            return instance;
        }
    }


    void Start()
    {
        string petName = PlayerPrefs.GetString("PartyPetName", string.Empty);
        if (petName.Length > 0)
        {
            CreatePet(petName);
        }
    }


    public void CreatePet(string petName)
    {
        for (int i = 0; i < petPrefabs.Length; i++)
        {
            // A name that matches no prefab leaves the current pet and the saved name untouched.
            if (petPrefabs[i].name.CompareTo(petName) == 0)
            {
                if (currentPet)
                {
                    DestroyPet();
                }
                PlayerPrefs.SetString("PartyPetName", petName);
                partyPetName = petName;

                // Parenting to the player at a fixed local offset makes the pet follow the player.
                currentPet = Instantiate(petPrefabs[i], GameManager.Instance.playerObject.transform, false);
                currentPet.transform.localPosition = new Vector3(0.3f, 1f, 0.3f);
            }
        }
    }


    public void DestroyPet()
    {
        if (currentPet)
        {
            partyPetName = string.Empty;
            PlayerPrefs.SetString("PartyPetName", string.Empty);

            Destroy(currentPet);
            currentPet = null;
        }
    }


    // 펫이 파티에 있는지 확인.
    public bool IsParty(string petName)
    {
        if (currentPet == null)
            return false;

        if (petName.CompareTo(partyPetName) == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    public bool IsParty()
    {
        if (currentPet == null)
            return false;
        else
            return true;
    }


    public bool IsSamePet(string petName)
    {
        // Unlike IsParty, this compares only the stored name and does not check that a pet object
        // exists.
        if (petName.CompareTo(partyPetName) == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    public Sprite GetPetImage(string petName)
    {
        for (int i = 0; i < petPrefabs.Length; i++)
        {
            if (petPrefabs[i].name.CompareTo(petName) == 0)
            {
                // The sprite comes from the enemy prefab with the same name, so a pet name must
                // also be a valid enemy name in DataManager.
                int enemyIdx = DataManager.Instance.GetEnemyPrefabIdx(petName);
                return DataManager.Instance.enemyPrefabs[enemyIdx].GetComponent<Enemy>().enemyImage;
            }
        }

        return null;
    }
}
