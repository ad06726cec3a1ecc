using UnityEngine;

[RequireComponent (typeof(DragRecognizer))]
public class SeismicCamera : MonoBehaviour {
  DragRecognizer dragRecognizer;
  Vector2 lastFingerPos;
  public float speed = 0.25f;
  // Use this for initialization
  void Start () {
    dragRecognizer = GetComponent<DragRecognizer>();
    if(dragRecognizer != null){dragRecognizer.OnGesture += FingerGestures_OnGestureEvent;}
  }

  // Update is called once per frame
  void Update () {
    LimitPosition();
  }

  void OnDestroy(){
    if(dragRecognizer != null){dragRecognizer.OnGesture -= FingerGestures_OnGestureEvent;}
  }



  void FingerGestures_OnGestureEvent(DragGesture gesture)
  {
    if(gesture.Phase == ContinuousGesturePhase.Started){
      lastFingerPos = gesture.StartPosition;
    }else{
        Vector2 tmpPos = gesture.Position - lastFingerPos;
        // Drag is inverted so the map follows the finger; the finger's move is scaled by speed at
        // the 60 frames a second it was tuned for, not by the frame time, so the pan for a given
        // drag is the same at any frame rate.
        transform.position += new Vector3(-tmpPos.x,0,-tmpPos.y) * speed * (1f / 60f);
        LimitPosition();
        // Position is tracked per event so each move applies only the change since the last one.
        lastFingerPos = gesture.Position;
    }


  }

  void LimitPosition(){

    Vector3 limitedPos = transform.position;
    // The map spans -5 to 5; with orthographic size 2, the centre stays within -3 to 3 so the view
    // edge never passes the map edge.
    float border = 5 - camera.orthographicSize;
    limitedPos.x = Mathf.Max (-border, Mathf.Min (limitedPos.x, border));
    limitedPos.z = Mathf.Max (-border, Mathf.Min (limitedPos.z, border));
    transform.position = limitedPos;
  }
}
