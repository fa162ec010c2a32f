using UnityEngine;

/// <summary>
/// Moves the battle camera along X within plus or minus MaxTranslateX in the way the settings pick:
/// "HoverCamera" when the mouse is at a screen edge (over a curtain), "PressCamera" when it is held
/// there, "DraggingCamera" when the field is dragged.
/// </summary>
public class MoveCamera : ComponentObject
{
	#region Public Variables

	public delegate void MoveState(bool fastMove);

	public static MoveCamera moveCamera;

	/// <summary>
	/// Camera travel from the middle of the field to either side.
	/// </summary>
	public static float MaxTranslateX = 35f;

	/// <summary>
	/// false while the camera moves itself, true again when it stops: only then may the minimap
	/// move it.
	/// </summary>
	public event MoveState eventMoveCamera;

	/// <summary>
	/// Raised each time the player starts moving the camera.
	/// </summary>
	public event Menu.DefaultEvent eventMovedCamera;

	#endregion

	#region Private variables

	/// <summary>
	/// Share of the screen width at each side that counts as the curtain.
	/// </summary>
	private const float EDGE = 0.08f;

	/// <summary>
	/// Units per second at speed levels 0 and 1.
	/// </summary>
	private const float MIN_SPEED = 10f;
	private const float MAX_SPEED = 50f;

	/// <summary>
	/// Units the field moves when dragged across the whole screen width at speed level 0.5.
	/// </summary>
	private const float DRAG_WIDTH = 30f;

	private bool canMove = true;
	private bool isMoving;
	private bool isDragging;
	private float levelSpeed;
	private float speed;
	private float startMouseX;
	private float startCameraX;

	#endregion

	#region Logic

	private void Awake()
	{
		moveCamera = this;
	}

	private void Update()
	{
		float x = mainTransform.position.x;
		float newX = x;
		if (canMove)
		{
			float mouseX = Input.mousePosition.x;
			// -1 at the left curtain, 1 at the right one, 0 between.
			int side = mouseX < Screen.width * EDGE ? -1 : mouseX > Screen.width * (1 - EDGE) ? 1 : 0;
			switch (SettingsModule.ComponentWindow.TypeCamera)
			{
				case "HoverCamera":
					newX = x + side * speed * Time.deltaTime;
					break;
				case "PressCamera":
					if (Input.GetMouseButton(0))
					{
						newX = x + side * speed * Time.deltaTime;
					}
					break;
				case "DraggingCamera":
					// A drag starts only on the field, not on an NGUI widget such as the minimap.
					if (Input.GetMouseButtonDown(0) && UICamera.IsRoot())
					{
						isDragging = true;
						startMouseX = mouseX;
						startCameraX = x;
					}
					if (!Input.GetMouseButton(0))
					{
						isDragging = false;
					}
					if (isDragging)
					{
						// The field follows the pointer, so the camera goes the other way.
						newX = startCameraX - (mouseX - startMouseX) / Screen.width * DRAG_WIDTH * levelSpeed * 2;
					}
					break;
			}
			if (newX < -MaxTranslateX)
			{
				newX = -MaxTranslateX;
			}
			else if (newX > MaxTranslateX)
			{
				newX = MaxTranslateX;
			}
		}
		SetMoving(newX != x);
		if (newX != x)
		{
			Vector3 position = mainTransform.position;
			position.x = newX;
			mainTransform.position = position;
		}
	}

	private void SetMoving(bool moving)
	{
		if (moving == isMoving)
		{
			return;
		}
		isMoving = moving;
		if (eventMoveCamera != null)
		{
			eventMoveCamera(!moving);
		}
		if (moving && eventMovedCamera != null)
		{
			eventMovedCamera();
		}
	}

	#endregion

	#region Comunications

	/// <summary>
	/// false freezes the player's control of the camera, true gives it back.
	/// </summary>
	public void ChangeMoved(bool canMove)
	{
		this.canMove = canMove;
		isDragging = false;
		if (!canMove)
		{
			SetMoving(false);
		}
	}

	/// <summary>
	/// Settings slider 0..1.
	/// </summary>
	public void ChangeSpeedCamera(float speed)
	{
		levelSpeed = speed;
		this.speed = Mathl.Lerp(MIN_SPEED, MAX_SPEED, speed);
	}

	#endregion
}
