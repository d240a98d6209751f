/*
 * Stores a road object's tag, weight class, material and destruction flags. On Start it turns the
 * weight class into a numeric weight, and ObjectIdentity adds switches for the alive flag.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class objPropertise
{
    public RoadObjectTag roadObjectTag = RoadObjectTag.bannerPole;
    public Weight weight = Weight.medium;
    public ObjectProp objProp = ObjectProp.plastic;
    /// <summary>
    /// Indexed by the Weight value cast to int, so a Weight of 2 gives 200. Values above 5 fall
    /// outside the list.
    /// </summary>
    private List<float> objectWeightList = new List<float>()
    {
        50,100,200,500,1000,2000
    };
    public float objectWeight;
    public bool alive;
    public bool canDestroy;
    public bool killPeds;


    public void SetWeight()
    {
        // objectWeight stays 0 until this runs, which happens in ObjectIdentity.Start.
        objectWeight = objectWeightList[(int)weight];
    }
}
public class ObjectIdentity : MonoBehaviour
{

    public objPropertise myIdentity = new objPropertise();
    void Start()
    {

        myIdentity.SetWeight();
    }

    public void dead()
    {
        myIdentity.alive = false;

    }

    public void cancelDead()
    {

        myIdentity.alive = true;
    }

}
