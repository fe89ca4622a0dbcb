/*
 * Runs the parking loop. It places this checkpoint trigger on a random slot among the children of
 * "carpositions" and scores the player when the car stops inside it. It then swaps the parked car
 * for a parked static car, which must be driven out through the door, and after that spawns a
 * fresh car at the door. The state runs FIRST, then GOTO_PLACE, then GOTO_DOOR and back to
 * GOTO_PLACE. adquireNewPosition advances it after startGame or a successful park, and onCarParked
 * finishes each step when its tween completes. The slot array and the "staticCar_<slot>" object
 * names must stay in step, because cars are found again by slot index.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Checkpoint : MonoBehaviour {
	/// <summary>
	/// Filled by POINTS coins, added to the next park's score, then reset to 0.
	/// </summary>
	public int extraPoints = 0;

	/// <summary>
	/// GOTO_PLACE means the player heads for a slot, GOTO_DOOR means the player heads for the door.
	/// </summary>
	public enum CurrentCarStates
	{
		FIRST,
		WAIT,
		GOTO_PLACE,
		GOTO_DOOR
	};

	public enum CarsPositionStates
	{
		FREE,
		CHECKPOINT,
		STATIC_CAR
	};

	Transform carpositions;
	/// <summary>
	/// Slot that holds the checkpoint, or -1 when none.
	/// </summary>
	int nCurrentTargetCarPosition;
	CarsPositionStates[] carpositionsStates;
	CurrentCarStates currentcarstate;
	Transform targetArrow;
	float parkingDistance;
	float parkingTime;
	CameraFollow cf;
	Quaternion atDoorRotation;
	Transform doorObject;

	/// <summary>
	/// HOTween animates this by its name string, so it must stay a public member with this name.
	/// </summary>
	public float texture_offset_y = 0f;

	// Use this for initialization
	void Start () {
		carpositions = GameObject.Find ("carpositions").transform;
		targetArrow = GameObject.Find ("targetArrow").transform;
		cf = GameObject.Find ("Main Camera").GetComponent<CameraFollow>();
		atDoorRotation = GameObject.Find ("carAtDoor").transform.rotation;
		doorObject = GameObject.Find ("Puerta").transform;
		initializeCarPositionsStates ();
		// placeStaticCarsInPlaces needs at least this many FREE slots, or its search loop never
		// ends.
		placeStaticCarsInPlaces (50);
	}

	public void startGame()
	{
		// deleteParking reads the slot states to find the static cars to destroy and then nulls
		// them, so it must run before reinitialising.
		deleteParking ();
		nCurrentTargetCarPosition = -1;
		initializeCarPositionsStates ();
		currentcarstate = Checkpoint.CurrentCarStates.FIRST;
		texture_offset_y = -0.001f;
		// An endless yoyo swings the offset between -0.001 and 0.01 every 0.2 s. Update applies it
		// to scroll the checkpoint texture.
		HOTween.To (this, 0.2f, new TweenParms ()
				   .Prop ("texture_offset_y", 0.01f)
				   .Loops (-1, LoopType.Yoyo)
				   .Ease (EaseType.EaseInOutQuad)
		           );
		doorObject.renderer.material.SetColor ("_Color", new Color(1,0,0,0.5F));
		doorObject.renderer.material.SetColor ("_GlowColor", new Color(1,0,0,1.0F));
		doorObject.renderer.material.SetColor ("_SpecColor", new Color(1,0,0,0.35F));
		doorObject.renderer.material.SetColor ("_Emission", new Color(1,0,0,0.0F));
		// With the state at FIRST, this moves the car to the door and picks the first slot.
		adquireNewPosition ();
	}

	public void deleteParking()
	{
		if (carpositions) {
			for(int i = 0; i < carpositions.childCount; i++)
			{
				if(carpositionsStates[i] == CarsPositionStates.STATIC_CAR)
				{
					GameObject deleteCar = GameObject.Find("staticCar_" + i);
					if(deleteCar)
					{
						// Immediate destruction matters because new cars with the same names can
						// be created in the same frame, and a deferred Destroy would leave the old
						// ones findable by GameObject.Find.
						DestroyImmediate(deleteCar);
					}
				}
			}
		}
		carpositionsStates = null;
		transform.position = Vector3.zero;
		// The arrow is detached so later destruction of the car does not take it along.
		targetArrow.parent = null;
		targetArrow.GetComponent<ArrowNextDestiny> ().UpdateTarget (null);
		targetArrow.GetComponent<ArrowNextDestiny> ().UpdatePlayer (null);
		targetArrow.position = Vector3.zero;
	}

	public void initializeCarPositionsStates()
	{
		carpositionsStates = new CarsPositionStates[carpositions.childCount];
		for (int i = 0; i < carpositions.childCount; i++) {
			carpositionsStates[i] = CarsPositionStates.FREE;
		}
	}

	/// <summary>
	/// Tween callback from adquireNewPosition. It returns early if no car is followed or the slots
	/// have been cleared by deleteParking.
	/// </summary>
	public void onCarParked(){

		if (cf.followTransform == null || carpositionsStates == null) {
			return;
		}
		switch (currentcarstate) {
		// The player has just parked. One other slot holding a static car is freed, and its car
		// becomes the new player car, which must reach the door.
		case CurrentCarStates.GOTO_PLACE:
			currentcarstate = CurrentCarStates.GOTO_DOOR;
			int randPos = Random.Range (0, carpositions.childCount);
			// Needs at least one STATIC_CAR slot other than the current one.
			while (nCurrentTargetCarPosition == randPos || carpositionsStates[randPos]!= CarsPositionStates.STATIC_CAR) {
				randPos = Random.Range (0, carpositions.childCount);
			}
			carpositionsStates[randPos] = CarsPositionStates.FREE;
			{
				GameObject toDelete = GameObject.Find("staticCar_" + randPos);
				Transform carTransform = toDelete.transform;
				string textureName =  cf.followTransform.FindChild("Body").gameObject.renderer.material.GetTexture ("_MainTex").name;
				// Texture names are built as "texCar<n>_<c>", so Substring(3,4) of "texCar2_5" is
				// "Car2", which loads "Prefabs/staticCar2".
				GameObject staticCar = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/static" + textureName.Substring(3,4)));
				staticCar.transform.position = cf.followTransform.position;
				staticCar.transform.Translate(new Vector3(0,0.4f,0),Space.Self);
				staticCar.transform.rotation = cf.followTransform.rotation;
				staticCar.transform.GetChild(0).renderer.material.SetTexture("_MainTex",Resources.Load<Texture>("Textures/"+textureName));
				carpositionsStates[nCurrentTargetCarPosition] = CarsPositionStates.STATIC_CAR;
				staticCar.name = "staticCar_" + nCurrentTargetCarPosition;
				targetArrow.parent = null;
				// Runs after the arrow is detached, so the arrow survives.
				DestroyImmediate (cf.followTransform.gameObject);
				// The texture is read before toDelete is destroyed further down.
				textureName = toDelete.transform.GetChild(0).renderer.material.GetTexture("_MainTex").name;
				GameObject playerCar = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/"+textureName.Substring(3,4)));
				playerCar.transform.position = carTransform.position;
				playerCar.transform.rotation = carTransform.rotation;
				playerCar.transform.FindChild("Body").renderer.material.SetTexture("_MainTex", Resources.Load<Texture>("Textures/"+textureName));
				
				DestroyImmediate(toDelete);
				targetArrow.GetComponent<ArrowNextDestiny>().UpdatePlayer(playerCar.transform);
				targetArrow.GetComponent<ArrowNextDestiny>().calculateNewDistance();
				cf.followTransform = playerCar.transform;
				playerCar.SendMessage("setActive", true);
				Game.isTimeOn = true;
				targetArrow.renderer.enabled = true;
				nCurrentTargetCarPosition = -1;
				Game.carlife = 100;
				// Gravity is turned to the new car's down, keeping its strength.
				Physics.gravity = -playerCar.transform.up * Physics.gravity.magnitude;
				doorObject.renderer.material.SetColor ("_Color", new Color(0,1,0,0.5F));
				doorObject.renderer.material.SetColor ("_GlowColor", new Color(0,1,0,1.0F));
				doorObject.renderer.material.SetColor ("_SpecColor", new Color(0,1,0,0.35F));
				doorObject.renderer.material.SetColor ("_Emission", new Color(0,1,0,0.0F));
			}
			break;
		// The car has left by the door. A new FREE slot gets the checkpoint and a fresh random car
		// spawns at the door.
		case CurrentCarStates.GOTO_DOOR:
			doorObject.renderer.material.SetColor ("_Color", new Color(1,0,0,0.0F));
			doorObject.renderer.material.SetColor ("_GlowColor", new Color(1,0,0,1.0F));
			doorObject.renderer.material.SetColor ("_SpecColor", new Color(1,0,0,0.35F));
			doorObject.renderer.material.SetColor ("_Emission", new Color(1,0,0,0.0F));
			HOTween.To (doorObject.renderer.material,1f, new TweenParms ()
				.Prop ("color", new Color(1,0,0,0.5f))
				.Ease (EaseType.EaseInOutQuad)
				);

			int randPos1 = Random.Range(0,carpositions.childCount);
			// Needs at least one FREE slot.
			while(carpositions != null && carpositionsStates[randPos1]!= CarsPositionStates.FREE)
			{
				randPos1 = Random.Range(0,carpositions.childCount);
			}
			carpositionsStates[randPos1] = CarsPositionStates.CHECKPOINT;
			transform.position = carpositions.GetChild (randPos1).transform.position;
			transform.rotation = carpositions.GetChild (randPos1).transform.rotation;
			currentcarstate = CurrentCarStates.GOTO_PLACE;
			nCurrentTargetCarPosition = randPos1;
			targetArrow.GetComponent<ArrowNextDestiny>().UpdateTarget(transform);
			targetArrow.GetComponent<ArrowNextDestiny>().calculateNewDistance();
			targetArrow.parent = null;
			DestroyImmediate (cf.followTransform.gameObject);
			{
				// The upper bound is exclusive: model 1..4 and colour 1..6, matching the
				// Car1..Car4 cases in scoring.
				int caridx = Random.Range(1,5);
				GameObject playerCar = (GameObject)Instantiate(Resources.Load("Prefabs/Car" + caridx));
				
				cf.followTransform = playerCar.transform;
				Transform tr = GameObject.Find ("carAtDoor").transform;
				playerCar.transform.position = tr.position;
				playerCar.transform.rotation = tr.rotation;
				
				int colidx = Random.Range(1,7);
				playerCar.transform.FindChild("Body").gameObject.renderer.material.SetTexture("_MainTex", Resources.Load<Texture>("Textures/texCar"+caridx+"_" + colidx));
				targetArrow.GetComponent<ArrowNextDestiny>().UpdatePlayer(playerCar.transform);
				playerCar.SendMessage("setActive", true);
				Game.isTimeOn = true;
				Game.carlife = 100;
				targetArrow.renderer.enabled = true;
			}
			break;
		}
	}

	/// <summary>
	/// Advances the state machine, after startGame or after a successful park in OnTriggerStay.
	/// </summary>
	public void adquireNewPosition(){
		if (carpositions) {
			if(carpositionsStates == null)
			{
				initializeCarPositionsStates ();
			}
			Transform playerCar = GameObject.Find("Main Camera").GetComponent<CameraFollow>().followTransform;
			Transform carAtDoor = GameObject.Find("carAtDoor").transform;
			Game.carlife = 100;

			switch (currentcarstate)
			{
			// First round: the car goes to the door, a slot is chosen and 100 static cars fill
			// other slots.
			case CurrentCarStates.FIRST:
				playerCar.position = carAtDoor.position;
				playerCar.rotation = carAtDoor.rotation;
				int randPos = Random.Range(0,carpositions.childCount);
				carpositionsStates[randPos] = CarsPositionStates.CHECKPOINT;
				transform.position = carpositions.GetChild (randPos).transform.position;
				transform.rotation = carpositions.GetChild (randPos).transform.rotation;
				placeStaticCarsInPlaces(100);

				currentcarstate = CurrentCarStates.GOTO_PLACE;
				nCurrentTargetCarPosition = randPos;
				targetArrow.GetComponent<ArrowNextDestiny>().UpdateTarget(transform);
				targetArrow.GetComponent<ArrowNextDestiny>().calculateNewDistance();
				//calcular la distancia de aparcamiento de inicio
				parkingDistance = Vector2.Distance(
						new Vector2(transform.position.x,transform.position.z),
						new Vector2(playerCar.position.x,playerCar.position.z))
						+ Mathf.Abs (transform.position.y-playerCar.position.y)
						;
				// parkingTime grows in Update only while Game.isTimeOn.
				parkingTime = 0;
				break;
			// The car is parked. Control stops and the slot becomes STATIC_CAR. The car tweens
			// onto the checkpoint and onCarParked runs when the tween completes.
			case CurrentCarStates.GOTO_PLACE:
				// make it move to the door, and wait for the car to park
				playerCar.SendMessage("setActive", false);
				Game.isTimeOn = false;
				targetArrow.renderer.enabled = false;
				carpositionsStates[nCurrentTargetCarPosition] = CarsPositionStates.STATIC_CAR;
				// transform.position is read here, before the checkpoint moves to the door below,
				// so the tween target is the slot.
				HOTween.To (playerCar.transform, 0.01f, new TweenParms ()
				            .Prop ("position", transform.position)
				            .Ease (EaseType.EaseInOutQuad)
				            .OnStepComplete(onCarParked)
				            );
				transform.position = carAtDoor.position;
				transform.rotation = carAtDoor.rotation;
				// Horizontal distance plus height difference: 30 across and 4 up gives 34.
				parkingDistance = Vector2.Distance(
					new Vector2(transform.position.x,transform.position.z),
					new Vector2(playerCar.position.x,playerCar.position.z))
						+ Mathf.Abs (transform.position.y-playerCar.position.y)
						;
				parkingTime = 0;
				break;
			// The car is at the door. Colliders and gravity are switched off so it can glide 12
			// units along its heading over 2 s before onCarParked spawns the next car.
			case CurrentCarStates.GOTO_DOOR:
				transform.Translate(0,0,0);
				playerCar.SendMessage("setActive", false);
				foreach(WheelCollider wc in playerCar.GetComponentsInChildren<WheelCollider>())
				{
					wc.enabled = false;
				}
				foreach(Collider c in playerCar.GetComponentsInChildren<Collider>())
				{
					c.enabled = false;
				}
				playerCar.GetComponent<Rigidbody>().Sleep();
				playerCar.GetComponent<Rigidbody>().useGravity = false;
				Game.isTimeOn = false;
				targetArrow.renderer.enabled = false;
				{
					// Built from yaw only, so the move is horizontal: yaw 90° gives (12,0,0).
					Vector3 forward = new Vector3(12*Mathf.Sin(Mathf.Deg2Rad*playerCar.transform.eulerAngles.y),0, 12*Mathf.Cos (Mathf.Deg2Rad*playerCar.transform.eulerAngles.y));
					
					HOTween.To (playerCar.transform, 2f, new TweenParms ()
				           .Prop ("position", forward, true)
				           .Ease (EaseType.EaseOutQuad)
				           .OnStepComplete(onCarParked)
					);
					HOTween.To (doorObject.renderer.material,1f, new TweenParms ()
				           .Prop ("color", new Color(1,0,0,0.0f))
				           .Ease (EaseType.EaseInOutQuad)
					);
				}
				break;
			}
		}
	}

	/// <summary>
	/// For each car, picks a random FREE slot, a random model and colour, and a facing. The car is
	/// then pushed 0 to 0.5 units along its own z.
	/// </summary>
	public void placeStaticCarsInPlaces(int nCars)
	{
		for (int i = 0; i < nCars; i++) {
			int randPos = Random.Range(0,carpositions.childCount);
			while(carpositionsStates[randPos]!= CarsPositionStates.FREE)
			{
				randPos = Random.Range(0,carpositions.childCount);
			}
			carpositionsStates[randPos] = CarsPositionStates.STATIC_CAR;
			int caridx = Random.Range(1,5);
			GameObject staticCar = (GameObject)Instantiate(Resources.Load("Prefabs/staticCar"+caridx));
			int clridx = Random.Range(1,7);
			staticCar.transform.GetChild(0).renderer.material.SetTexture("_MainTex",Resources.Load<Texture>("Textures/texCar"+caridx+"_"+ clridx));
			staticCar.transform.rotation = carpositions.transform.GetChild(randPos).transform.rotation;
			// Values 51..99 flip the car, so 49 of 100 draws face it backward.
			if(Random.Range(0,100)>50) 
			{
				staticCar.transform.RotateAround(staticCar.transform.position,staticCar.transform.up,180);
			}
			staticCar.transform.position = carpositions.GetChild (randPos).transform.position;
			staticCar.transform.Translate(new Vector3(0,0,Random.Range(0.0F,0.5F)),Space.Self);
			// Naming by slot index is how deleteParking and onCarParked find the car again.
			staticCar.name = "staticCar_"+randPos;
		}
	}

		// Update is called once per frame
		void Update () {

		transform.GetChild(0).renderer.materials[0].SetTextureOffset("_MainTex",new Vector2(0,texture_offset_y));

		if (Game.isTimeOn) {
			parkingTime += Time.deltaTime;
		}
	}

	void OnTriggerStay(Collider other){

		if (other.attachedRigidbody && Game.isTimeOn) {
			//check velocity
			var playerCarVelocity = other.transform.InverseTransformDirection(other.attachedRigidbody.velocity);
			//check distance
			var distanceCar = Vector3.Distance (other.transform.position, transform.position);
			//check rotation

			var euler = Quaternion.FromToRotation (other.transform.forward, transform.forward).eulerAngles;
			// Scaling by the checkpoint's up keeps the rotation around that axis. With up (0,1,0)
			// only y survives.
			euler = Vector3.Scale (euler, transform.up);
			// Adding 720 before the modulo keeps the result non-negative for sums down to -720.
			var angle = (720 + (euler.x + euler.y + euler.z)) % 360;

			// True only when the checkpoint sits at the door's rotation. The door then allows ±20°
			// and no reversing, while slots allow ±25° or 140..202°.
			bool rotationCenter = ((transform.rotation) == (atDoorRotation));
			//player stopped with good distance
			if (Mathf.Abs(playerCarVelocity.magnitude) < 0.5 && distanceCar < 2.5f) {
				//player parked at good angle
				if (        ( rotationCenter &&
		                        ((angle >= 0 && angle < 20) || (angle > 340 && angle <= 360)))
				          || (!rotationCenter &&
		                        ((angle >= 0 && angle < 25) ||  (angle > 140 && angle < 202) ||   (angle > 334 && angle <=360)))
				) {
					// Disabling the car's collider stops this trigger from scoring it twice.
					other.enabled = false;
					int addTime = 16;
					int addScore = 0;
					float durability = 0;
					string celebration = string.Empty;
					switch (cf.followTransform.FindChild("Body").gameObject.renderer.material.GetTexture("_MainTex").name.Substring(3,4)) {
					case "Car1":
						addTime -= 4;
						break;
					case "Car2":
						break;
					case "Car3":
						addTime += 3;
						break;
					case "Car4":
						addTime += 4;
						break;
					}
					// Life 100 gives 1900 points, life 50 gives 950.
					addScore += (int)(Game.carlife * 1900 / 100.0f);
					durability += (Game.carlife * 2 / 100.0f);
					float tAngle = 0;
					float maxAngle = 1;
					float offset = 0;
					float max = 0;
					float min = 0;
					//center rotation
					if(rotationCenter){
							if(angle >= 0 && angle<20){
								min = 0;
								max = 20;
							} else if(angle > 340 && angle <=360){
								min=340;
								max=360;
							}
					}else {
							if(angle >= 0 && angle<25){
								min = 0;
								max = 25;
							} else if(angle > 140 && angle < 202){
								min=140;
								max=202;
							} else if(angle > 334 && angle <=365){
								min=334;
								max=365;
							}
					}

					// The offset from the nearer range edge over half the range gives the score: for
					// min 0, max 20 and angle 10, the midpoint is 10 and tAngle is 100.
					maxAngle = (max + min) / 2;
					if(angle <= maxAngle){
						offset = angle - min;
					} else if(angle>maxAngle){
						offset = max - angle;
					}
					// Half the range is never 0: every accepted angle sets min below max.
					tAngle = ((offset*100) / (maxAngle - min)); 

					// A perfectly centred angle gives 2000. With full life that totals 3900, so
					// anything above "good" needs more than 600 extra points from coins.
					addScore += (int)(tAngle * 2000 / 100.0f);
					// Full life adds 2 and a centred angle adds 4, so durability is 6 and the
					// bonus time is 6.
					durability += (tAngle * 4 / 100.0f);

					addScore += extraPoints;
					extraPoints = 0;

					if (addScore > 5500) {
						celebration = "perfect";
					} else if (addScore > 5000) {
						celebration = "excellent";
					} else if (addScore > 4500) {
						celebration = "very_good";
					} else {
						// The 500-point floor applies only in the lowest tier.
						if (addScore < 500) {
							addScore = 500;
						}
						celebration = "good";
					}
					
					// The bonus time comes only from durability clamped to 2..7; the per-model
					// adjustment above is overwritten.
					addTime = Mathf.Clamp((int)durability, 2, 7);
					GameObject.Find ("parking").GetComponent<Parking> ().OnReceiveNewScore (celebration, addTime, addScore);
					// Takes control away from the parked car before the state advances.
					other.transform.root.SendMessage ("setActive", false);
					adquireNewPosition ();
				}
			}
		}
	}
}
