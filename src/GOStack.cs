/*
 * Pools copies of a template GameObject and counts inactive copies as free. The constructor
 * pre-creates size inactive copies under parent. Get returns the first inactive copy or
 * instantiates a new one, and Reset deactivates every copy to free it. Callers must activate what
 * Get returns, or the next Get hands back the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GOStack
{
    private List<GameObject> objects = new List<GameObject>();
    private GameObject parent;
    private GameObject template;

    public GOStack(GameObject parent, GameObject template, int size = 20)
    {
        this.parent = parent;
        this.template = template;

        for(int i = 0; i<size; i++)
        {
            objects.Add(UnityEngine.Object.Instantiate(template));
            objects[i].SetActive(false);

            if(parent != null)
            {
                objects[i].transform.SetParent(parent.transform);
            }
        }

    }

    public void Reset()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].SetActive(false);
        }
    }

    public GameObject Get()
    {
        for(int i=0; i<objects.Count; i++)
        {
            if(!objects[i].activeSelf)
            {
                return objects[i];
            }
        }

        objects.Add(UnityEngine.Object.Instantiate(template));

        if (parent != null)
        {
            objects[objects.Count - 1].transform.SetParent(parent.transform);
        }

        return objects[objects.Count - 1];
    }

}
