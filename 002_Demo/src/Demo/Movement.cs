/*
 * Moves the object by direction times speed, scaled by each frame's deltaTime.
 */
using UnityEngine;

namespace Poultry
{
    public class Movement : MonoBehaviour
    {
        [SerializeField] private float speed = 5;

        public void Move(Vector3 direction)
        {
            transform.Translate(direction * speed * Time.deltaTime);
        }
    }
}
