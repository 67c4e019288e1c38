/*
 * Each frame places this marker at the current turn's corner: turn 1 (27,27), 2 (27,−27), 3
 * (−27,−27), 4 (−27,27). Other values leave it where it is.
 */
using UnityEngine;

public class selection : MonoBehaviour
{
    void Update()
    {        
        int gTurn = (int)GameBoardScene.turn;

        if (gTurn == 1)
        transform.position = new Vector3(27, 0.1f, 27);

        else if (gTurn == 2)
        transform.position = new Vector3(27, 0.1f, -27);

        else if (gTurn == 3)
        transform.position = new Vector3(-27, 0.1f, -27);

        else if (gTurn == 4)
        transform.position = new Vector3(-27, 0.1f, 27);
    }
}
