/*
 * Holds one weapon's scene references (barrel, effects, audio, crosshair) and its stats: range,
 * fire rate, ammo counts, caliber and stability. Upgrade reads four upgrade levels from
 * PlayerPrefs and turns each level, 0 to 4, into a stat value on this component. The key names for
 * those levels are stored in the rangeData, damageData, stabilityData and magazineData fields. The
 * static Get methods hold the same level-to-value tables, so a stat for a level can be looked up
 * without a Gun instance. Upgrade and the static tables must be edited together, or looked-up
 * values will differ from applied ones.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
    //gun
    public Transform barrel;
    public GameObject specialBullet;
    public GameObject fireEffect;
    public AudioClip fireAudio;
    public AudioClip specialFireAudio;
    public GameObject damageEffect;
    public GameObject raySource;
    public Sprite crosshair;
    public float range = 100f;
    public float fireRate = 1f;
    public int clip;
    /// <summary>
    /// Upgrade sets only maxAmmo; clip and ammo are not changed by it.
    /// </summary>
    public int maxAmmo;
    public int ammo;
    public int caliber;
    public float stability;
    /// <summary>
    /// These four strings are PlayerPrefs key names, not stat values; giving each Gun distinct keys
    /// keeps separate upgrade levels per weapon.
    /// </summary>
    public string rangeData;
    public string damageData;
    public string stabilityData;
    public string magazineData;
    public bool hasScope;

    public void Upgrade()
    {

        // GetInt returns 0 for a missing key, so a never-upgraded weapon gets the level-0 values.
        // The locals share names with the fields, which is why the assignments below use this.
        int range = PlayerPrefs.GetInt(rangeData);
        int damage = PlayerPrefs.GetInt(damageData);
        int stability = PlayerPrefs.GetInt(stabilityData);
        // Range is 50 plus 5 per level (level 3 gives 65), caliber is 30 plus 5 per level, and
        // magazine runs 100, 120, 150, 170, 200. Stability falls from 3.0 to 2.0, so a higher
        // level gives a smaller number. A level outside 0 to 4 matches no branch and leaves that
        // field as it was.
        int magazine = PlayerPrefs.GetInt(magazineData);

        //range
        if (range == 0)
        {
            this.range = 50.0f; 
        }
        else if (range == 1)
        {
            this.range = 55.0f;
        }
        else if (range == 2)
        {
            this.range = 60.0f;
        }
        else if (range == 3)
        {
            this.range= 65.0f;
        }
        else if (range == 4)
        {
           this.range = 70.0f;
        }

        //damage
        if (damage == 0)
        {
            this.caliber = 30; 
        }
        else if (damage == 1)
        {
            this.caliber = 35;
        }
        else if (damage == 2)
        {
            this.caliber = 40;
        }
        else if (damage == 3)
        {
            this.caliber =45;
        }
        else if (damage == 4)
        {
            this.caliber = 50;
        }

        //stability
        if (stability == 0)
        {
            this.stability = 3.0f;
        }
        else if (stability == 1)
        {
            this.stability = 2.8f;
        }
        else if (stability == 2)
        {
            this.stability = 2.5f;
        }
        else if (stability == 3)
        {
            this.stability = 2.3f;
        }
        else if (stability == 4)
        {
            this.stability = 2.0f;
        }

        //magazine
        if (magazine == 0)
        {
            this.maxAmmo = 100;
        }
        else if (magazine == 1)
        {
            this.maxAmmo = 120;
        }
        else if (magazine == 2)
        {
            this.maxAmmo = 150;
        }
        else if (magazine == 3)
        {
            this.maxAmmo = 170;
        }
        else if (magazine == 4)
        {
            this.maxAmmo = 200;
        }

    }

    public static int GetRange(int index)
    {
        // Any index outside 0 to 4 returns this default, which equals the level-0 value; for
        // example, GetRange(3) returns 65.
        int range = 50;
        if (index == 0)
        {
            range = 50;
        }
        else if (index == 1)
        {
            range = 55;
        }
        else if (index == 2)
        {
            range = 60;
        }
        else if (index == 3)
        {
            range = 65;
        }
        else if (index == 4)
        {
            range = 70;
        }
        return range;
    }

    public static int GetDamage(int index)
    {
        // Unlike the other getters, an out-of-range index returns 0 here rather than the level-0
        // value of 30.
        int damage = 0;

        if (index == 0)
        {
            damage = 30;
        }
        else if (index == 1)
        {
            damage = 35;
        }
        else if (index == 2)
        {
            damage = 40;
        }
        else if (index == 3)
        {
            damage = 45;
        }
        else if (index == 4)
        {
            damage = 50;
        }
        return damage;
    }

    public static float GetStability(int index)
    {
        // An out-of-range index returns 3, the level-0 value.
        float stability = 3;
        if (index == 0)
        {
            stability = 3;
        }
        else if (index == 1)
        {
            stability = 2.8f;
        }
        else if (index == 2)
        {
            stability = 2.5f;
        }
        else if (index == 3)
        {
            stability = 2.3f;
        }
        else if (index == 4)
        {
            stability = 2f;
        }
        return stability;
    }

    public static int GetMagazine(int index)
    {
        // An out-of-range index returns 100, the level-0 value.
        int magazine = 100;
        if (index == 0)
        {
            magazine = 100;
        }
        else if (index == 1)
        {
            magazine = 120;
        }
        else if (index == 2)
        {
            magazine = 150;
        }
        else if (index == 3)
        {
            magazine = 170;
        }
        else if (index == 4)
        {
            magazine = 200;
        }
        return magazine;
    }

}
