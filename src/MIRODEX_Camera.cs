using UnityEngine;
using System.Collections;

[System.Serializable]
public class MIRODEX_Camera : MonoBehaviour
{
    // Instance
    [System.NonSerialized]
    public static MIRODEX_Camera Instance;

    // Referencias            
    public Transform character;
    public Transform ufo;
    public Transform TargetLookAt;
    public float Distance = 7.0f;
    public float Angle = 35;

    //recursos camara
    public float DistanceMin = 1.0f;
    public float DistanceMax = 40.0f;

    // Ufo View
    public bool ufoView = false;
    public bool smoothed = false;

    // Smooth position
    public float X_Smooth = 0.05f;
    public float Y_Smooth = 0.05f;
    public float Z_Smooth = 0.05f;

    // Privados
    private float startDistance = 1.0f;
    private float desiredDistance = 1.0f;
    private Vector3 desiredPosition = Vector3.zero;
    private Vector3 position = Vector3.zero;
    private float velX = 0.0f;
    private float velY = 0.0f;
    private float velZ = 0.0f;

    void Awake()
    {
        Instance = this;
		Camera.main.camera.fov = 40;
		if (GameManager.Instance.storyMode && StageManager.Instance.stage == 4 && StageManager.Instance.gameModeBoss)
			Angle = 25;
    }

    // Use this for initialization
    void Start()
    {

        Distance = Mathf.Clamp(Distance, DistanceMin, DistanceMax);
        startDistance = Distance;

        StartCoroutine(CheckIfOccluded());
    }

    // LateUpdate is called once per frame
    void LateUpdate()
    {
        if (TargetLookAt == null) return;

        // Input
        HandlePlayerInput();

        // Calculo
        CalculateDesiredPosition();

		// Posicion y colision
		UpdatePosition();

    }

    /// <summary>
    /// Busca en la escena una camara y un lookat, sino la encuentra los crea on the fly
    /// </summary>
    public static void UseExistingOrCreateNewMainCamera()
    {
        GameObject tempCamera;
        GameObject targetLookAt;
        MIRODEX_Camera myCamera;

        // Si no hemos confiugardo ninguna camara, buscamos la camara principal y si no la encontramos la creamos
        if (Camera.mainCamera != null)
            tempCamera = Camera.mainCamera.gameObject;
        else
        {
            tempCamera = new GameObject("Main Camera");
            tempCamera.AddComponent("Camera");                    // anyadimos el componente de camara        
            tempCamera.AddComponent("GUILayer");
            tempCamera.tag = "MainCamera";
        }

        tempCamera.AddComponent("MIRODEX_Camera");
        myCamera = tempCamera.GetComponent("MIRODEX_Camera") as MIRODEX_Camera;

        // Focus point, anyadimos la cabeza de la camara si no hay ningun punto focal
        targetLookAt = GameObject.Find("targetLookAt");
        if (targetLookAt == null)
        {
            targetLookAt = new GameObject("targetLookAt");
            targetLookAt.transform.position = Vector3.zero;
        }

        myCamera.TargetLookAt = targetLookAt.transform;
    }

    /// <summary>
    /// Maneja todos los inputs del player que afectan a la camara
    /// </summary>
    public virtual void HandlePlayerInput() 
    {

        // 2D side scrolling, controlado por script externo
        desiredDistance = Distance;
        
    }

    /// <summary>
    /// Calcula la posicion deseada
    /// </summary>
    public virtual void CalculateDesiredPosition()
    {
        desiredPosition = CalculatePosition(Distance, Angle);
    }


    /// <summary>
    /// Convierte el angulo de coordenadas esfericas en valor cartesiano
    /// </summary>
    public virtual Vector3 CalculatePosition(float distance, float angle)
    {
		// Point on a circle of radius distance in the Y/Z plane behind the target; Angle 35 and
		// Distance 7 give about (0, 4.01, -5.73) from TargetLookAt.
		float sin = Mathf.Sin(angle * Mathf.Deg2Rad);
		float cos = Mathf.Cos(angle * Mathf.Deg2Rad);
		Vector3 direction = new Vector3(0, sin, -cos) * distance;

		return TargetLookAt.position + direction;
    }

	
	/// <summary>
	/// Si hay un objeto delante de la camara el muro de delante de la ccamara desparecera
	/// </summary>

	public bool checkIfOccluded = false;
	public virtual IEnumerator CheckIfOccluded()
	{
		RaycastHit[] hits = null, lastHits = null;
		bool found = false, first = true;

		int layers;
		layers = CalculateLayerMask("Atrezo", "Ufo", "Aircraft");
		
		checkIfOccluded = true;
		while (checkIfOccluded)
		{
			// Ray runs from the camera along its view for Distance, the camera-to-target span, so
			// only objects between camera and target are caught.
			hits = Physics.RaycastAll(transform.position, transform.forward, Distance, layers);
			// On the first pass lastHits equals hits, so nothing is un-occluded that frame.
			if (first)
			{
				lastHits = hits;
				first = false;
			}
			
			//nuevos hits
			foreach (RaycastHit newHit in hits)
			{
				if (newHit.transform.gameObject.renderer != null &&
				    newHit.transform.name != "wallStage02" && newHit.transform.name != "bridge" &&
				    newHit.transform.name != "barandaDiagonal" &&
				    newHit.transform.name != "barandaRecta" &&
				    newHit.transform.name != "barandaCuesta")
				if (newHit.transform.gameObject.renderer.material.shader.name == "Mobile/Unlit (Supports Lightmap)" ||
				    newHit.transform.gameObject.renderer.material.shader.name == "Custom V2/Transparent Unlit + AlphaBlend (LM)"
				    )
				{
					// A newly added AlphaManager does not get occluded set on this pass; that
					// happens on the next frame the object is still hit.
					if(newHit.transform.gameObject.GetComponent(typeof(AlphaManager)) == null)
						newHit.transform.gameObject.AddComponent (typeof(AlphaManager));
					else{
						AlphaManager alphaManager = (AlphaManager)newHit.transform.gameObject.GetComponent(typeof(AlphaManager));
						alphaManager.occluded = true;
					}
				}
					
			}
			
			//hits antiguos
			foreach (RaycastHit oldHit in lastHits)
			{
				// Colliders hit last frame but not this frame stop being occluded; found is reset
				// after each match so it starts false for the next old hit.
				foreach (RaycastHit newHit in hits)
				{
					if (newHit.collider == oldHit.collider)
					{
						found = true;
						break;
					}
				}
				
				if (!found)
				{
					if (oldHit.transform.gameObject.GetComponent(typeof(AlphaManager)) != null)
						((AlphaManager)oldHit.transform.gameObject.GetComponent(typeof(AlphaManager))).occluded = false;
				}
				else
					found = false;
			}
			// Kept so next frame can tell which objects left the ray.
			lastHits = hits;
			yield return null;
		}

	}

	/// <summary>
	/// Camara temblando casi como si tuviera miopia
	/// </summary>
	public virtual void Rumble()
	{
		// Offsets only the target for this frame; CalculateDesiredPosition overwrites
		// desiredPosition every LateUpdate, so it must run after that to show.
		desiredPosition += Random.insideUnitSphere * 0.25f;
	}


    /// <summary>
    /// Activamos la vista desde la nave para la cinematica de entrada
    /// </summary>
    public virtual IEnumerator EnableUfoView()
    {

        GameObject tempTarget;

        // Anyadimos un copia del lookat como referencia
        tempTarget = new GameObject("tempTarget");
        TargetLookAt = tempTarget.transform;

        ufoView = true;

        // Le aplicamos una mayor damping a la camara para un movimiento mas suvae                
        smoothed = true;
        X_Smooth = 0.5f;
        Y_Smooth = 0.5f;
        Z_Smooth = 0.5f;

        // Reposicionamos el lookat y la distancia
        while (ufoView)
        {
            // The look-at point is the midpoint between character and ufo, and Distance is 1.5
            // times their separation, so both stay in view.
            Vector3 playerToUfo = ufo.position - character.position;

            tempTarget.transform.position = character.position + playerToUfo * 0.5f;
            Distance = playerToUfo.magnitude * 1.5f;

            yield return null;
        }
    }


    /// <summary>
    /// Desactivamos la vista de la nave para la cinematica de entrada
    /// </summary>
    public virtual IEnumerator DisableUfoView(float delay)
    {
        // Wait is scaled by timeScale, so at timeScale 0.5 a delay of 2 waits 1 scaled second.
        yield return new WaitForSeconds(delay * Time.timeScale);

        float velX = 0f;

        ufoView = false;

        // Reanudamos la vista al player
        TargetLookAt = character.FindChild("targetLookAt");
        Distance = 7.0f;

        // Reducimos el smooth por el delay que hemos puesto en la posicion
        while (X_Smooth > 0)
        {
            X_Smooth = Mathf.SmoothDamp(X_Smooth * Time.timeScale, -0.1f, ref velX, 0.5f);
            Y_Smooth = X_Smooth;
            Z_Smooth = X_Smooth;
            yield return null;
        }
        smoothed = false;

    }

    /// <summary>
    /// Actualiza la posicion de la camara entre la actual y la deseada
    /// </summary>
	public virtual void UpdatePosition()
	{

		// Si el smooth de entrada ya se ha ejecutado hacemos la transicion
		if (smoothed)
		{
			// Smoothing time is multiplied by timeScale, so at timeScale 0 the damping time is
			// zero.
			float posX = Mathf.SmoothDamp(position.x, desiredPosition.x, ref velX, X_Smooth * Time.timeScale);
			float posY = Mathf.SmoothDamp(position.y, desiredPosition.y, ref velY, Y_Smooth * Time.timeScale);
			float posZ = Mathf.SmoothDamp(position.z, desiredPosition.z, ref velZ, Z_Smooth * Time.timeScale);
			position = new Vector3(posX, posY, posZ); 
			transform.position = position;
		}
		// Sino ponemos la posicion inicial de la camara
		else 
		{                                            
			// Without smoothing the camera snaps to the desired point and faces the target; the
			// smoothed branch never calls LookAt.
			position = new Vector3(desiredPosition.x, desiredPosition.y, desiredPosition.z);
			transform.position = position;
			transform.LookAt(TargetLookAt);
		}
	}

    /// <summary>
    /// Calcula la mascara de capas en funcion de sus ids
    /// </summary>
    public virtual int CalculateLayerMask(string name)
    {
        int layerNumber = LayerMask.NameToLayer(name);
        // NameToLayer returns -1 for an unknown name, so the shift does not give a valid
        // single-layer bit for it.
        return 1 << layerNumber;
    }

    /// <summary>
    /// Calcula la mascara de capas en funcion de sus ids
    /// </summary>
    public virtual int CalculateLayerMask(string name1, string name2)
    {
        int layerNumber;

        layerNumber = LayerMask.NameToLayer(name1);
        layerNumber = 1 << layerNumber;
        int layerType = LayerMask.NameToLayer(name2);
        layerType = 1 << layerType;

        return layerNumber | layerType;
    }

    /// <summary>
    /// Calcula la mascara de capas en funcion de sus ids
    /// </summary>
    public virtual int CalculateLayerMask(string name1, string name2, string name3)
    {
        int layerNumber;

        layerNumber = LayerMask.NameToLayer(name1);
        layerNumber = 1 << layerNumber;
        int layerType = LayerMask.NameToLayer(name2);
        layerType = 1 << layerType;
        int layerType3 = LayerMask.NameToLayer(name3);
        layerType3 = 1 << layerType3;

        return layerNumber | layerType | layerType3;
    }

}
