using UnityEngine;

[System.Serializable]
public class MIRODEX_Motor : MonoBehaviour
{

    // Referencias
    private MIRODEX_Controller MIRODEX_Controller;

    // Instance
    [System.NonSerialized]
    public static MIRODEX_Motor Instance;

    // Velocidades
    public float ForwardSpeed = 10;
    public float BackwardSpeed = 10;
    public float StrafingSpeed = 10;
    public float SlideSpeed = 10;
    public float JumpSpeed = 10;

    // Gravedad
    public float Gravity = 20;
    public float TerminalVelocity = 200;

    // Pendiente
    public float SlideThresold = .3f;
    public float MaxControllableSlideMagnitude = 10;

    //Variables externas
    public float moveSpeed = 1;
    public bool moveable = true;
    public bool rotable = true;
    public bool fixedMotion = false;

    // Vector
    public Vector3 MoveVector;
    public Vector3 RotationVector;
    public float VerticalVelocity;
    public Vector3 slideDirection;

    //INPUTS BÁSICOS
    public virtual void Awake()
    {
        Instance = this;
    }

    //Esto mira hacia delante solo la primera vez que se carga el player o cambiamos de escenario
    public virtual void Start()
    {
        RotationVector = transform.forward;
    }

    // Update the Character motor
    public virtual void UpdateMotor()
    {

        // Si se mueve el player aliniamos su rotación con la Main Camera

        SnapAlingCharacterWithCamera();
        ProcessMotion();
    }

    // Calcular la velocidad de movimiento y gravedad aplicable 
    public virtual void ProcessMotion()
    {

        // Global direction
        MoveVector = transform.TransformDirection(MoveVector);

        // Moverse en el eje que sea
        if (moveable)
        {
            MoveVector *= moveSpeed;
            ApplyRotation();
        }
        else
        {
            if (!moveable)
            {
                MoveVector *= 0;
                transform.rotation = Quaternion.LookRotation(RotationVector);
            }
            if (fixedMotion)
            {
                MoveVector = RotationVector;
                MoveVector *= moveSpeed;
            }
        }

        // Aplicar gravedad
        MoveVector = new Vector3(MoveVector.x, VerticalVelocity, MoveVector.z);
        ApplyGravity();


        // MoveVector holds a per-second speed, so it is scaled by deltaTime here and stays
        // unscaled for next frame's VerticalVelocity.
        MIRODEX_Controller.CharacterController.Move(MoveVector * Time.deltaTime);

    }

    // Influye en el MoveVector en el eje Y
    public virtual void ApplyGravity()
    {
        // Exact comparisons: Gravity changes only at timeScale 0.01 or 1; any other scale keeps
        // the last value.
        if (Time.timeScale == 0.01f) Gravity = 200000;
        if (Time.timeScale == 1) Gravity = 20;

        // Gravity is added only while the fall is slower than TerminalVelocity; one step may go
        // past it.
        if (MoveVector.y > -TerminalVelocity)
            MoveVector = new Vector3(MoveVector.x, MoveVector.y - Gravity * Time.deltaTime, MoveVector.z);

        // On the ground the fall speed is held at -1, which keeps the controller pressed down so
        // isGrounded stays true without speed building up.
        if (MIRODEX_Controller.CharacterController.isGrounded && MoveVector.y < -1)
            MoveVector = new Vector3(MoveVector.x, -1, MoveVector.z);
    }

    // Deslizamiento en la pendiente        
    public virtual void ApplySlide()
    {

        if (!MIRODEX_Controller.CharacterController.isGrounded) return;
        slideDirection = Vector3.zero;

        RaycastHit hit = new RaycastHit();

        // Cast starts one unit above the pivot so it does not begin inside the ground.
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit))
            if (hit.normal.y < SlideThresold)
                slideDirection = new Vector3(hit.normal.x, -hit.normal.y, hit.normal.z);


        // Small slopes add to input; a slide at or above MaxControllableSlideMagnitude replaces
        // it.
        if (slideDirection.magnitude < MaxControllableSlideMagnitude)
            MoveVector += slideDirection;
        else
            MoveVector = slideDirection;

    }

    // Alineacion del personaje con camara
    public virtual void SnapAlingCharacterWithCamera()
    {

        // Dependiendo del juego puede convenir alinear la rotación y de posición en cada frame 
        // de la camara cuando el personaje se mueve. El typeoff de camara que utilices 
        // determinará el como se ejecuta dicho alineamiento. Se puede hacer de distinta forma
        // SnapRotation y SnapMovement indican dicho respectivo alineamiento.
        // Una vez se inicia el movimiento el player aliniará su eje Z forward con la
        // rotacion de la camara en el eje Y

        if (MoveVector.x != 0 || MoveVector.z != 0)
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, Camera.mainCamera.transform.eulerAngles.y, transform.eulerAngles.z);

    }

    //Manages the angles in which the character has to look depending on it's movement
    public virtual void ApplyRotation()
    {
        if (rotable)
        {
            // RotationVector is left unchanged with no input, so the last facing is kept and
            // LookRotation never gets a zero vector.
            if (MoveVector.x != 0 || MoveVector.z != 0)
            {
                RotationVector = new Vector3(MoveVector.x, 0, MoveVector.z);
                RotationVector = RotationVector.normalized; 
                transform.rotation = Quaternion.LookRotation(RotationVector);
            }
        }
        else
            transform.rotation = Quaternion.LookRotation(RotationVector);
    }


}
