/*
 * Fills one row of the results table, chosen by positionIndex, every frame once the race is
 * finished. Rows past the number of end-race positions are hidden. Other rows show the racer's
 * time and a 3D head of the player or ghost in that place. The head is rebuilt only when the row
 * changes between player and ghost or to a different ghost. It is destroyed on disable, so the
 * next enable builds it afresh.
 */
using UnityEngine;

public class VersusResultPosition : MonoBehaviour
{
	public int positionIndex;
	public GameObject container;
	public GUI3DText time;
	public Transform headContainer;
	
	private bool currentHeadIsPlayer;
	private GhostAvatarDescription currentHeadGhost;

	private GameObject head;
	
	public void Update()
	{
		if (!VersusManager.Instance.CurrentVersusFinished)
		{
			return;
		}
		
		if (positionIndex >= VersusManager.Instance.GetEndRacePositionsCount())
		{
			container.SetActive(false);
		}
		else
		{
			container.SetActive(true);
			UpdatePosition();
		}
	}
	
	public void OnDisable()
	{
		// Unity's bool test treats a destroyed object as false. Clearing head makes the next
		// UpdatePosition build a new one.
		if (head)
		{
			Destroy(head);
			head = null;
		}
	}
	
	private void UpdatePosition()
	{	
		VersusEndRacePosition endRacePosition = VersusManager.Instance.GetEndRacePosition(positionIndex);
		
		if (endRacePosition != null)
		{
			// Updates the time
			
			if (!endRacePosition.alive)
			{
				time.Text = "OUT";
			}
			else
			{
				if (endRacePosition.time > 0)
				{
					// time is in seconds. For example, 75.5 gives minutes 1, seconds 15 and
					// hundredths 50, shown as 1:15.50. A live racer with no time above zero shows
					// -:--:--.
					time.Text = string.Format("{0:0}:{1:00}.{2:00}", (int)(endRacePosition.time / 60.0f), (int)(endRacePosition.time % 60), (int)(endRacePosition.time * 100 % 100));
				}
				else
				{
					time.Text = "-:--:--";
				}
			}
			
			// Updates the avatar
			
			if (!head || (endRacePosition.isPlayer && !currentHeadIsPlayer) ||
			    (!endRacePosition.isPlayer && (currentHeadIsPlayer || endRacePosition.ghost != currentHeadGhost)))
			{
				// Rebuilt when there is no head, when the row now holds the player but shows a
				// ghost head, or when it holds a ghost and shows the player or another ghost. For
				// example, a ghost overtaking the player swaps the heads of both rows.
				UpdateHead(endRacePosition);
			}
		}
		else
		{
			time.Text = string.Empty;
		}
	}
	
	private void UpdateHead(VersusEndRacePosition position)
	{
		// Without a head container nothing is built and head stays null, so the build is tried
		// again on every frame.
		if (!headContainer)
		{
			return;
		}
		
		if (head)
		{
			Destroy(head);
			head = null;
		}
		
		AvatarHead headObject;
		
		if (position.isPlayer)
		{
			headObject = CharBuilder.Instance.BuildPlayerHead(headContainer.parent, headContainer, true, true);
			currentHeadIsPlayer = true;
			currentHeadGhost = null;
		}
		else
		{
			headObject = CharBuilder.Instance.BuildGhostHead(position.ghost, headContainer.parent, headContainer, true, true);
			currentHeadIsPlayer = false;
			currentHeadGhost = position.ghost;
		}
		
        if (headObject)
        {
			head = headObject.gameObject;
			
			// The head is put on layer 9, turned 180 degrees about its up axis and raised by its
			// own guiVerticalOffset.
			LayerUtils.SetLayerRecursively(headObject.transform, 9);
			headObject.transform.localRotation = headObject.transform.localRotation * Quaternion.Euler (Vector3.up * 180);
			headObject.transform.localPosition += Vector3.up * headObject.guiVerticalOffset;

            // The animation driver is removed, then Clean runs and the AvatarHead component is
            // destroyed. Destroy on a component leaves the GameObject in place, and head still
            // references it.
            PlayerAvatarHeadAnimation headAnimation = headObject.GetComponent<PlayerAvatarHeadAnimation>();
            if (headAnimation)
            {
                Destroy(headAnimation);
            }

            headObject.Clean();
			Destroy(headObject);
			
			SetIdleAnimation(head);
        }
	}
	
	private void SetIdleAnimation(GameObject head)
	{
		// Sets the Animator parameters to fixed values: randomNormal 0, randomTerror -1 and every
		// flag false. A head without an Animator is left as it was built.
		Animator animator = head.GetComponent<Animator>();
		if (animator)
		{
			animator.SetInteger("randomNormal", 0);
			animator.SetInteger("randomTerror", -1);
			animator.SetBool("terror", false);
			animator.SetBool("impact", false);
			animator.SetBool("dead", false);
			animator.SetBool("happy", false);
		}
	}
}
