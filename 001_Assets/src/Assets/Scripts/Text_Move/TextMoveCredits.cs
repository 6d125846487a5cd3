/*
 * Scrolls this RectTransform upward at speed units per second and, once its world y reaches limit,
 * quits the application and deactivates the object.
 */
using UnityEngine;

public class TextMoveCredits : MonoBehaviour
{
    [SerializeField]
    private float speed = 1.0f;
    [SerializeField]
    private float limit = 2000f;

    private RectTransform rt;

    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

   
    void Update()
    {
        rt.Translate(0, speed * Time.deltaTime, 0);

        if(rt.position.y >= limit)
        {
            Application.Quit(); 
            gameObject.SetActive(false);  
        }
    }
}
