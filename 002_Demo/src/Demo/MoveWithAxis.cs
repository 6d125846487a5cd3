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
            if(mappings.Length == 0)
            {
                mappings = new AxisMapping[] {
                    new AxisMapping {
                        axis = "Horizontal",
                        direction = new Vector3 ( 1.0f,  0.0f,  0.0f )
                    },
                    new AxisMapping {
                        axis = "Vertical",
                        direction = new Vector3 ( 0.0f,  1.0f,  0.0f )
                    }
                };
            }

            movement = GetComponent<Movement>();
        }

        private void Update()
        {
            Vector3 dir = new Vector3(0.0f, 0.0f, 0.0f);
            foreach(AxisMapping mapping_i in mappings)
            {
                dir += mapping_i.direction * Input.GetAxis(mapping_i.axis);
            }
            movement.Move(dir);
        }
    }
}
