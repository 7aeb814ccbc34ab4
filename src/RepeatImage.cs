/*
 * On Awake, tiles the attached sprite in depth. It builds one unscaled copy at this object's
 * position, clones it along world z at the sprite's unscaled depth, parents every copy under this
 * object, and hides the original renderer.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RepeatImage : MonoBehaviour {

    private SpriteRenderer sprite;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();

        Vector3 spriteSpace = new Vector3(sprite.bounds.size.x / transform.localScale.x,
            sprite.bounds.size.y / transform.localScale.y, 
            sprite.bounds.size.z / transform.localScale.z);

        GameObject newSprite = new GameObject();
        SpriteRenderer newSpriteRender = newSprite.AddComponent<SpriteRenderer>();

        newSprite.transform.position = transform.position;
        newSprite.transform.rotation = transform.rotation;
        newSpriteRender.sprite = sprite.sprite;

        GameObject copySprite;
        // The count comes from the rounded scaled depth: a bounds z of 2 gives copies for
        // i=1..1999, 2000 sprites counting the first; a depth under 0.5 gives none.
        for (int i = 1; i < Mathf.Round(sprite.bounds.size.z) * 1000; i++)
        {
            copySprite = Instantiate(newSprite);
            copySprite.transform.position = transform.position + new Vector3(0, 0, spriteSpace.z) * i;
            copySprite.transform.parent = transform;
        }

        newSprite.transform.parent = transform;

        sprite.enabled = false;
    }

}
