/*
 * Wall sensor for a pedestrian: while its trigger overlaps an object tagged "Build" it sets flags
 * on the linked Pedestrian_Control, and OnTriggerExit clears the same flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class Detection : MonoBehaviour {

    public Pedestrian_Control pedestrian_Control;

    private void OnTriggerStay(Collider o) {
        // Once the pedestrian has a leader the sensor turns itself off, yet this call still
        // finishes.
        if (pedestrian_Control.lead_Transform!=null) {
            this.gameObject.SetActive(false);
        }
        if (o.transform.tag.Equals("Build")) {
            // The right sensor sets isLeft and the left one isRight.
            if (transform.name.Equals("Detection_Right")) {
                pedestrian_Control.isLeft = true;
            }
            if (transform.name.Equals("Detection_Left")) {
                pedestrian_Control.isRight = true;
            }
            if (o.transform.name.Equals("CubeWall")) {
                pedestrian_Control.isCollider = true;
            }
        }
    }
    private void OnTriggerExit(Collider o) {
        if (o.transform.tag.Equals("Build")) {
            if (transform.name.Equals("Detection_Right")) {
                pedestrian_Control.isLeft = false;
            }
            if (transform.name.Equals("Detection_Left")) {
                pedestrian_Control.isRight = false;
            }
            if (o.transform.name.Equals("CubeWall")) {
                pedestrian_Control.isCollider = false;
            }
        }
    }
}
