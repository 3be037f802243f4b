using UnityEngine;

public class Head : MonoBehaviour
{
    public Head()
    {

    }
}
