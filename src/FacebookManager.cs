using UnityEngine;

public class FacebookManager : MonoBehaviour
{

}
