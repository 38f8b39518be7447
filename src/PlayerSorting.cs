/*
 * Each LateUpdate computes one sorting order for the player. It follows the boat seat renderer
 * while embarking, disembarking or on the boat, and is ground-based from PlayerMovement's position
 * and floor otherwise. Every child renderer except the shadow is shifted by the change, so their
 * relative layering is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSorting : MonoBehaviour
{
	/// <summary>
	/// Last applied order; it starts at 0, so the first shift is the full target.
	/// </summary>
	int sortingOrder;

	List<Renderer> _renderers;
	PlayerMovement _playerMovement;
	LevelManager _levelManager;
	SpriteRenderer srBoat;
	public Renderer _smokeRenderer;
	bool _smokeOnTop = true;

	private void Start()
	{
		_playerMovement = PlayerMovement.Instance;
		_levelManager = LevelManager.Instance;

		_renderers = new List<Renderer>();
		GetComponentsInChildren(true, _renderers);
		// DrawShadow sets the shadow's order itself.
		_renderers.Remove(_playerMovement._shadow.GetComponent<Renderer>());
		if (Boat.Instance)
			srBoat = Boat.Instance.transform.Find("Pivote/JugadorPosicion").GetComponent<SpriteRenderer>();
	}

	private void LateUpdate()
	{
		int objectiveSortingOrder = 0;
		if (_levelManager.playerState == LevelManager.PlayerState.DISEMBARKING || _levelManager.playerState == LevelManager.PlayerState.EMBARKING)
		{
			if (srBoat == null)
				srBoat = Boat.Instance.transform.Find("Pivote/JugadorPosicion").GetComponent<SpriteRenderer>();
			// +1000 keeps the player above the boat seat during the transition.
			objectiveSortingOrder = srBoat.sortingOrder + 1000;
		}
		else if (_levelManager.playerState != LevelManager.PlayerState.ON_BOAT)
		{
			objectiveSortingOrder = Geometry.CalculateGroundSorting(_playerMovement.groundedPosition.y, _playerMovement.floor, -0.4f);
			objectiveSortingOrder += Geometry.SortingOffset;
		}
		else if (Boat.Instance)
		{
			if (srBoat == null)
				srBoat = Boat.Instance.transform.Find("Pivote/JugadorPosicion").GetComponent<SpriteRenderer>();
			// On the boat, the order follows the boat seat renderer.
			objectiveSortingOrder = srBoat.sortingOrder;
		}

		// Objetos entre medias:
		int offset = objectiveSortingOrder - sortingOrder;
		for (int i = 0; i < _renderers.Count; i++)
		{
			_renderers[i].sortingOrder += offset;
		}

		sortingOrder = objectiveSortingOrder;
	}

	/// <summary>
	/// The flag makes repeated calls leave the ±2000 shift applied only once.
	/// </summary>
	void BringSmokeOnTop()
	{
		if (!_smokeOnTop)
		{
			_smokeOnTop = true;
			_smokeRenderer.sortingOrder += 2000;
		}
	}

	void SendSmokeToBottom()
	{
		if (_smokeOnTop)
		{
			_smokeOnTop = false;
			_smokeRenderer.sortingOrder -= 2000; // Humo abajo
		}
	}
}
