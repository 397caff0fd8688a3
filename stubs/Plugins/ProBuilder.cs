// Stand-in for ProBuilder: the mesh component that the room loader looks for, holding nothing.
using UnityEngine;

public class pb_Object : MonoBehaviour
{
}
