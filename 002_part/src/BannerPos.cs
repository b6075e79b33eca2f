using UnityEngine;

[System.Serializable]
public class BannerPos : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Viewport (0,0) is the bottom-left corner; z 9 places it nine units in front of the
        // camera.
        this.gameObject.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 9));
    }

    public virtual void Main()
    {
    }
}
