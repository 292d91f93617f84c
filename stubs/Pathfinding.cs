// Stand-in for a pathfinding library's AIPath and Seeker components, which no package registry
// serves: no paths and no targets. AIPath walks its object forward at its speed through its
// CharacterController each frame while enabled; Seeker does nothing.
using UnityEngine;

public class AIPath : MonoBehaviour
{
    public float speed;

    void Update()
    {
        GetComponent<CharacterController>().Move(transform.forward * Time.deltaTime * speed);
    }
}

public class Seeker : MonoBehaviour
{
}
