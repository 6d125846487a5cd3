/*
 * Adds up the configured input axes into one direction each frame and passes it to the required
 * Movement component.
 */
using UnityEngine;

namespace Poultry
{
    [RequireComponent(typeof(Movement))]
    public class MoveWithAxis : MonoBehaviour
    {
        [System.Serializable]
        struct AxisMapping
        {
            [SerializeField] public string axis;
            public Vector3 direction;
        }
        [SerializeField] private AxisMapping[] mappings;

        private Movement movement;
        private void Start()
        {
            // An empty inspector array falls back to Horizontal mapped to right and Vertical
            // mapped to up.
            if(mappings.Length == 0)
            {
                mappings = new AxisMapping[] {
                    new AxisMapping {
                        axis = "Horizontal",
                        direction = Vector3.right
                    },
                    new AxisMapping {
                        axis = "Vertical",
                        direction = Vector3.up
                    }
                };
            }

            movement = GetComponent<Movement>();
        }

        private void Update()
        {
            Vector3 dir = Vector3.zero;
            foreach(AxisMapping mapping_i in mappings)
            {
                // Sums are not normalized. Horizontal 1 and Vertical 1 give (1, 1, 0), which has
                // length about 1.41. Zero input still calls Move with Vector3.zero.
                dir += mapping_i.direction * Input.GetAxis(mapping_i.axis);
            }
            movement.Move(dir);
        }
    }
}
