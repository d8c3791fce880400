/*
 * One map field on screen. Setup handles a field with no tile (TileId -1) by spawning a numbered
 * die whose clicks come back here. Otherwise it spawns the tile model with its idle animation, a
 * click collider and a tile-info button. PlaceTile later turns an empty field into a tiled one
 * using flip and scale animations. The empty flag decides whether Activate, AnimateModel and the
 * die references apply. SelectField routes clicks to map selection or to the interaction screen
 * when the game state or a tutorial step allows.
 */
using UnityEngine;
using ddNet.Logic.BVB.Model;
using Promises;

public class FieldComponent : MonoBehaviour
{
	public int FieldId;

	public Field field;

	public Transform DiceHolder;

	SpriteRenderer diceSprite;
	GameObject selectionMarker;

	Transform tileTransform;
	Animator anim;
	string animationString;

	bool interactable;

	bool empty;
	bool active = false;

	public void Setup(Field field, Player player, bool interactable, float animationTimer)
	{
		this.field = field;
		this.interactable = interactable;

		FieldId = field.Id;

		// With no tile, the die prefab for the field's number goes under DiceHolder with an
		// identity transform, and the die's first child serves as the selection marker.
		if(field.TileId == -1)
		{
			empty = true;

			GameObject dieObj = Object.Instantiate(zfMonoBehaviourSingleton<Prefabholder>.Instance.GetDiceObj(field.DieNumber));
			dieObj.transform.SetParent(DiceHolder);
			dieObj.transform.localPosition = Vector3.zero;
			dieObj.transform.localScale = Vector3.one;
			dieObj.transform.localRotation = Quaternion.identity;

			dieObj.GetComponent<EmptyFieldSelector>().Setup(this);

			diceSprite = dieObj.GetComponent<SpriteRenderer>();
			selectionMarker = dieObj.transform.GetChild(0).gameObject;

		}
		else
		{
			empty = false;

			// Knowledge tiles are looked up by the index of TileId minus 21 in the player's
			// collected knowledge; other tiles by id alone.
			GameObject tile = field.FieldColor == FieldColor.Knowledge ? 
				zfMonoBehaviourSingleton<Prefabholder>.Instance.GetKnowledgeTile(player.CollectedKnowledge.IndexOf(field.TileId - 21), field.TileId) :
						zfMonoBehaviourSingleton<Prefabholder>.Instance.GetTile(field.TileId);

			var tileObj = (GameObject) Instantiate(tile);
			tileObj.transform.SetParent(transform);
			tileObj.transform.localPosition = tile.transform.position;
			tileObj.transform.localScale = tile.transform.localScale;
			tileObj.transform.localRotation = tile.transform.localRotation;

			tileTransform = tileObj.transform;

			if(tileObj.GetComponent<Animator>() != null)
			{
				anim = tileObj.GetComponent<Animator>();
				animationString = tile.name.Split(' ')[0];
				// The idle clip name is the prefab name up to its first space plus _Idle. Its
				// normalized start is animationTimer/15, so a timer of 7.5 starts halfway and
				// fields given the same timer stay in step.
				anim.Play(animationString + "_Idle", -1, animationTimer / 15);
			}

			var collider = gameObject.AddComponent<BoxCollider>();
			collider.size = new Vector3(5.6f,1f,3.4f);

			var cscript = gameObject.AddComponent<TileInfoButton>();
			cscript.leftClick = true;

			cscript.Setup(field.TileId);
		}
	}

	public void AnimateModel()
	{
		if(!empty)
			Go.to(tileTransform, 1, new GoTweenConfig().scale(2f).setEaseType(GoEaseType.Punch));
	}

	public void HighlightAnimals()
	{
		if(anim != null)
			anim.SetTrigger("Jump");
	}

	public void Idle(float animationTimer)
	{
		if(anim != null)
			anim.CrossFade(animationString + "_Idle", 0.1f, -1,animationTimer / 15);
	}

	public Promise PlaceTile(int tileId, Player player, float animationTimer)
	{
		var placedHandler = new Deferred();

		GameObject tile = field.FieldColor == FieldColor.Knowledge ? 
			zfMonoBehaviourSingleton<Prefabholder>.Instance.GetKnowledgeTile(player.CollectedKnowledge.IndexOf(tileId - 21), tileId) :
					zfMonoBehaviourSingleton<Prefabholder>.Instance.GetTile(tileId);

		var tileobj = (GameObject) Instantiate(tile);
		tileobj.transform.SetParent(transform);
		tileobj.transform.localPosition = Vector3.zero;
		tileobj.transform.localScale = new Vector3(0.6f,0.3f,0.6f);
		// Spawned upside down (180 on X, mirrored Y) and flattened, while the field itself rotates
		// to -180 on X below.
		tileobj.transform.localEulerAngles = new Vector3(180, tile.transform.localEulerAngles.y * -1, 0);

		tileTransform = tileobj.transform;
		empty = false;

		var collider = gameObject.AddComponent<BoxCollider>();
		collider.size = new Vector3(5.6f,1f,3.4f);
		
		var cscript = gameObject.AddComponent<TileInfoButton>();
		cscript.leftClick = true;
		cscript.Setup(tileId);

		if(tileobj.GetComponent<Animator>() != null)
		{
			anim = tileobj.GetComponent<Animator>();
			animationString = tile.name.Split(' ')[0];
			anim.Play(animationString + "_Idle", -1, animationTimer / 15);
		}

		zfMonoBehaviourSingleton<InteractionScreenManager>.Instance.PlayTileSound(tileId);
		
		// Resolves when the flip, lasting three GUI durations, ends; the scale pop to 1.25 and
		// back to 1 begins at 1.2 durations and is not awaited.
		Go.to(transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 3, new GoTweenConfig().localEulerAngles(Vector3.right * -180).setEaseType(GoEaseType.BounceOut).onComplete(
			tweenn => {
				placedHandler.Resolve();
			}));

		Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 1.2f, () => {
			Go.to(tileobj.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration*0.5f, 
				new GoTweenConfig().scale(1.25f).setEaseType(GoEaseType.CubicOut).onComplete(tween => {
					Go.to(tileobj.transform, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration*0.7f, 
						new GoTweenConfig().scale(1f).setEaseType(GoEaseType.CubicInOut));
				}));

		});

		return placedHandler.Promise();
	}

	public void Activate(bool active, bool selected)
	{
		this.active = active;

		if(empty)
		{
			var color =  Color.white;
			// Only empty fields change look: an active die is opaque and an inactive one half
			// transparent, while tiled fields just record the flag.
			color.a = active ? 1 : 0.5f;

			diceSprite.color = color;

			selectionMarker.SetActive(selected);
		}
	}


	public void SelectField()
	{
		// A click passes if game actions are allowed, map selection is active, or the tutorial
		// check matches this field; the interactable flag must also be set.
		if(!zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.AllowGameAction && 
		   !zfMonoBehaviourSingleton<MapSelectionController>.Instance.Active && 
		   !TutorialCheck())//Hardcoded thingy for tutorial step 15 and 11
		{
			return;
		}

		if(!interactable)
			return;
		
		if(zfMonoBehaviourSingleton<MapSelectionController>.Instance.Active)
		{
			zfMonoBehaviourSingleton<MapSelectionController>.Instance.SelectField(field.Id);
		}
		else
		{
			zfMonoBehaviourSingleton<InteractionScreenManager>.Instance.SelectEmptyField(field.Id);
		}
	}

	bool TutorialCheck()
	{
		// Allows field 17 at step 15 of tutorial 0 and field 25 at step 11 of tutorial 1.
		return (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.Tutorial == 0 && zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep == 15 && field.Id == 17) ||
				(zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.Tutorial == 1 && zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.TutorialStep == 11 && field.Id == 25);
	}
}
