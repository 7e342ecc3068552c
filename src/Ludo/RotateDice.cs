/*
 * Spins this object 500 degrees per second about each axis, scaled by frame time.
 */
using UnityEngine;

namespace Ludo
{
    public class RotateDice : MonoBehaviour
    {
        private void Update()
        {
            transform.Rotate((new Vector3(500, 500, 500) * Time.deltaTime));
        }
    }
}
