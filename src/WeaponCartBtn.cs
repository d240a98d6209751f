/*
 * Fills a weapon shop button's image, price text and quantity label from values set in the
 * inspector, once when the button starts.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class weaponCartBttnPropertise
{
    public Image WeaponImage;
    public Sprite WeaponSprite;

    public Text WeaponPriceTextField;
    public Text WeaponQuantity;
    public int WeaponPrice;
    public int AmmoCount;
    public string WeaponName;
    
    public void SetValue()
    {
        WeaponImage.sprite = WeaponSprite;
        // For example, a price of 500 shows "$ 500" and 30 ammo shows "30 " followed by the weapon
        // name.
        WeaponPriceTextField.text = "$ "+WeaponPrice;
        WeaponQuantity.text = AmmoCount+" "+WeaponName;
    }


}
public class WeaponCartBtn : MonoBehaviour
{
    public weaponCartBttnPropertise m_CartPropertise = new weaponCartBttnPropertise();   
    // Use this for initialization
    void Start()
    {
        SetValue();
    }

    public void SetValue()
    {
        m_CartPropertise.SetValue();
    }

}
