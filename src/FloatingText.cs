/*
 * Rises 0.1 units and fades its text, found two children down, by 0.02 alpha each fixed step,
 * destroying itself after about 50 steps; set_text sets the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
    Text text;

    float imageAlpha = 1.0f;

    private void Awake()
    {
        text = gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>();
    }

    public void set_text(string txt)
    {
        text.text = txt;
    }

    private void FixedUpdate()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
        Color c = text.color;
        c.a = imageAlpha;
        text.color = c;

        imageAlpha -= 0.02f;
        if (imageAlpha < 0.0f)
        {
            Destroy(gameObject);
        }
    }
}
