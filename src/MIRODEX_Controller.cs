using UnityEngine;

[System.Serializable]
public class MIRODEX_Controller : MonoBehaviour
{

    [System.NonSerialized]
    public static CharacterController CharacterController;

    // Instance
    [System.NonSerialized]
    public static MIRODEX_Controller Instance;

    public JoystickC1 joystick;
    public float deadZone = 0.2f;

    public bool buttonA = false;
    public int attackId;

    //INPUTS BÁSICOS
    public virtual void Awake()
    {
        // Instanciamos el CharacterController
        CharacterController = (CharacterController)GetComponent("CharacterController");

        // Encuentra el joystick en la escena y lo carga en la var
        joystick = (JoystickC1)GameObject.Find ("JoystickC1").GetComponent ("JoystickC1");

        Instance = this;
        MIRODEX_Camera.UseExistingOrCreateNewMainCamera();
    }


    public virtual void Update()
    {

        // Skips input and motion until a main camera exists, since the motor aligns to it.
        if (Camera.mainCamera == null) return;
        GetJoystickInput();
		if(!GameManager.Instance.pause && !GameManager.Instance.showingAdvice)
			MIRODEX_Motor.Instance.UpdateMotor();
    }

    public virtual void GetJoystickInput()
    {

		// Input is read unless paused, but still while an advice is shown; the motor itself is not
		// updated in either case.
		if (!GameManager.Instance.pause || GameManager.Instance.showingAdvice)
		{
			//Mantenemos velocidad vertical cuando no hay input por la gravedad
			MIRODEX_Motor.Instance.VerticalVelocity = MIRODEX_Motor.Instance.MoveVector.y;
			//Reiniciamos el vector de movimiento con cada cambio, pq depende de la situación se mantiene el último valor, no es incremental
			MIRODEX_Motor.Instance.MoveVector = Vector3.zero;
			
			// Squared magnitude is compared to squared deadZone, avoiding a square root; with 0.2
			// the limit is 0.04.
			if (joystick.position.sqrMagnitude > Mathf.Pow(deadZone, 2))
			{
				MIRODEX_Motor.Instance.MoveVector += new Vector3(0, 0, joystick.position.y);
				MIRODEX_Motor.Instance.MoveVector += new Vector3(joystick.position.x, 0, 0);
			}
			
			MIRODEX_Animator.Instance.DetermineCurrentMoveDirection();
		}
    }

    public virtual void HandleActionInput()
    {

        // Handle mobile backbutton
        if (Input.GetKeyDown(KeyCode.Escape)) Application.Quit();
    }

    /// <summary>
    /// botton attack, animation call and hit activation
    /// </summary>
    public void Attack()
    {
		if(!GameManager.Instance.pause && !GameManager.Instance.showingAdvice)
        {
			// The frame number tags each attack, so presses in different frames get different ids.
			attackId = Time.frameCount;
            MIRODEX_Animator.Instance.Attack();    
        }
    }

    /// <summary>
    /// World button
    /// </summary>
    public void AttackSecondary()
    {
		if(!GameManager.Instance.pause && !GameManager.Instance.showingAdvice)
			Weapon.Instance.AttackSecondary();
    }

    /// <summary>
    /// Charging attacks, attack call and hit activation
    /// </summary>
    public void Charge()
    {
		if(MIRODEX_Animator.Instance.State == CharacterState.Attacking && !GameManager.Instance.pause && !GameManager.Instance.showingAdvice)
            MIRODEX_Animator.Instance.chargeQueue = true;
    }

    public void ReleaseCharge()
    {
		if(!GameManager.Instance.pause && !GameManager.Instance.showingAdvice)
            MIRODEX_Animator.Instance.ReleaseCharge();
    }
}
