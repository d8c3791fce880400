namespace Multimodal
{
    using UnityEngine;
    /// <summary>
    /// Drags this object on the horizontal plane through its own position, keeping the grab point
    /// under the cursor.
    /// </summary>
    public class MapDragController : MonoBehaviour
    {

        private Vector3 offSet;

        void OnMouseDown()
        {
            // The plane follows the object's current height, so a drag never changes Y.
            Plane objPlane = new Plane(Vector3.up, transform.position);

            Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            //For detecting distances.
            float rayDistance;
            if (objPlane.Raycast(mRay, out rayDistance))

                //This is will allow you to calculate how far the object is from your mouse position.
                offSet = transform.position - mRay.GetPoint(rayDistance);
        }

        void OnMouseDrag()
        {
            Plane objPlane = new Plane(Vector3.up, transform.position);

            Ray mRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            //For detecting distances.
            float rayDistance;
            // A ray parallel to the plane, or one pointing away from it, misses. The object then
            // stays where it was for that frame.
            if (objPlane.Raycast(mRay, out rayDistance))

                //Now, the object will follow your mouse wherever you move, so, long as your mouse position is on the screen.
                transform.position = mRay.GetPoint(rayDistance) + offSet;
        }
    }
}
