/*
 * Turns a pointer drag across letter tiles into a word for GameManager and draws a line through
 * the chosen tiles. Each frame it raycasts at the pointer's world position, and acts only while
 * GameManager reports Ready. A press on a Letter-tagged tile starts a drag; every new tile touched
 * is appended in order and reported with its slot index; release clears the selection and asks
 * GameManager to judge the word.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{
    public List<GameObject> letters;
    public bool pressed;

    GameManager gameManager;
    LineRenderer lineRenderer;
    RaycastHit2D hit;
    Vector2 mousePosition;

	void Start ()
    {
        gameManager = Camera.main.GetComponent<GameManager>();
        lineRenderer = GetComponent<LineRenderer>();
        letters = new List<GameObject>();
	}
	
	void Update ()
    {
        mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // A 2D raycast with a zero direction returns the collider lying under the point itself.
        hit = Physics2D.Raycast(mousePosition, Vector2.zero);

        if (gameManager.statu == GameManager.Statu.Ready)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "Letter" && !letters.Contains(hit.collider.gameObject))
                    {
                        pressed = true;
                    }
                }
            }

            if (pressed)
            {
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "Letter" && !letters.Contains(hit.collider.gameObject))
                    {
                        pressed = true;
                        letters.Add(hit.collider.gameObject);
                        hit.collider.GetComponent<Image>().color = Constants.LETTER_SELECTED_COLOR;
                        // The slot index is the tile's position in the drag, e.g. the third tile
                        // dragged fills answer slot 2; the tile's name is its letter.
                        gameManager.UpdateCreatedWord(hit.collider.name, letters.Count - 1);
                        lineRenderer.positionCount = letters.Count;
                        // Child 1 of a tile is an Image marking it as part of the current drag; it
                        // is hidden again on release.
                        hit.collider.transform.GetChild(1).GetComponent<Image>().enabled = true;
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            { // geri birakiginda
                pressed = false;

                if (letters.Count > 0)
                {
                    for (int i = 0; i < letters.Count; i++)
                    {
                        letters[i].transform.GetChild(1).GetComponent<Image>().enabled = false;
                    }
                    letters.Clear();
                    // The list is emptied before the check, so a new drag can start as soon as
                    // GameManager returns to Ready.
                    gameManager.CheckCreatedWord();
                    // letters was just cleared, so this removes every point from the line.
                    lineRenderer.positionCount = letters.Count;
                }
            }

            for (int i = 0; i < letters.Count; i++)
            {
                lineRenderer.SetPosition(i, new Vector3(letters[i].transform.position.x, letters[i].transform.position.y, -0.1f));
            }
        }
    }

}
