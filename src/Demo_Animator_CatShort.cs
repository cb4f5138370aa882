/*
 * Steps an Animator's integer "number" parameter through a range of clips. NextAnimation and
 * BackAnimation change the counter and return the object to its start position, and Update pushes
 * the counter to the Animator every frame, optionally spinning the object.
 */
using UnityEngine;

public class Demo_Animator_CatShort : MonoBehaviour {

    private Animator anim;
    private int i;

    public int size = 10;
    public bool rot;

    private Vector3 startpose;

    void Start()
    {
        anim = GetComponent<Animator>();
        startpose = transform.position;
    }

    void Update()
    {
        if (rot)
        {
            transform.Rotate(0, 50 * Time.deltaTime, 0);
        }

        anim.SetInteger("number", i);
    }

    public void NextAnimation()
    {
        // The wrap check runs before the increment, so with size 10 the counter reaches 11, then
        // the next call resets it to 0 and increments to 1.
        if(i > size) { i = 0; }
        i++; 
        transform.position = startpose; 
    }

    public void BackAnimation()
    {
        i--; 
        
        if(i < 0) { i = size; }

        transform.position = startpose;
    }
}
