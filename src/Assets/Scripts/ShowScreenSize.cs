/*
 * On Awake, stores the real screen size and its ratios to the design size in GD, then enlarges the
 * orthographic camera for screens taller than 16:9.
 */
using UnityEngine;

public class ShowScreenSize : MonoBehaviour
{
     private Camera cam;
     private void Awake() {
        GD.sW = Screen.width;
        GD.sH = Screen.height;
        GD.coefW = GD.sW / GD.scW;
        GD.coefH = GD.sH / GD.scH;
        GD.scW = GD.sW / GD.coefW;
        GD.scH = GD.sH / GD.coefW;
        GD.scHalfW = GD.scW / 2;
        GD.scHalfH = GD.scH / 2;
        GD.coefHW = GD.sH / GD.sW;
        cam = Camera.main;
        cam.orthographicSize = 640 * Mathf.Max(GD.sH / GD.sW / 1.77777777777778f, 1);
     }  
}
