/*
 * Holds two tutorial images and finds its single scene instance on first use, then caches it;
 * Unity's null check makes a destroyed instance trigger a fresh search.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryTutorial : MonoBehaviour
{
    public Image CraftingBoxTut;
    public Image PaintTut;
    
	private static InventoryTutorial m_instance;
    public static InventoryTutorial instance
    {
        get
        {
            if(m_instance == null)
            {
                m_instance = GameObject.FindObjectOfType<InventoryTutorial>();
            }

            return m_instance;
        }
    }

}
