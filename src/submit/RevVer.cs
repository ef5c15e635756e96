/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;

namespace submit
{
    public class RevVer : MonoBehaviour
    {
    }
}
