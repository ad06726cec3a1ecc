/*
 * Shows a move marker on the minimap for TimeVisible seconds, then plays its scale tween backwards
 * and destroys it 0.1 seconds after the tween's duration.
 */
using System.Collections;
using UnityEngine;

public class MiniMapUnitMoveMarker : MonoBehaviour {
  public float TimeVisible = 2;
  protected float endTime;
  private TweenScale tweener;
  
    void Start()
    {
        endTime = Time.time + TimeVisible;
        tweener = GetComponent<TweenScale>();
    }
   
    void Update()
    {
        if (endTime < Time.time)
        {
            StartCoroutine(DestroyMe(tweener.duration + 0.1f));
            tweener.PlayReverse();
        }
    }
    
    /// <summary>
    /// Makes the next Update begin the removal.
    /// </summary>
    public void RemoveNow()
    {
        endTime = Time.time;
    }

    private IEnumerator DestroyMe(float dieTime)
    {
        yield return new WaitForSeconds(dieTime);
        Destroy(gameObject);
    }
}
