/*
 * Drives a dressable avatar character and walks it along path nodes. It sorts the meshes under its
 * "nina_prefab" child into hair, top, bottom, shoes and face reels, shows one mesh per reel, and
 * applies apparel materials, clothing colours and skin tone from an AvatarItem. Scene events
 * arrive as TreeItems in receiveEvent, which switches on their "event" string. Walking is a small
 * state machine: the walk methods set state, isWalking and targetPosition, and Update advances
 * them each frame while also cross-fading to whatever animationName holds. init must run before
 * Start and Update, since it fills girlPrefab and the mesh lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

/// <summary>
/// The GameItem_Avatar core class
/// </summary>
public class GameItem_Avatar : GameItem
{
    private GameItem_PathHolder pathHolder;
    public float speed;

    /// <summary>
    /// Copied into speed in Start, so later changes here do not alter the current walking speed.
    /// </summary>
    public float targetSpeed =  1.8f;
    /// <summary>
    /// Distance below which Update treats targetPosition as reached.
    /// </summary>
    public float hitRadius = 0.1f;
    public float rotationSpeed = 60;
    public string avatarName = "Default";

    private Vector3 targetPosition;
    /// <summary>
    /// Index into PathHolder.nodes of the node being walked to. It goes back to 0 on start, on wrap
    /// and on stop.
    /// </summary>
    private int currentNode;

    public bool isWalking;
    public bool isWalkingToItem;

    private string DEFAULT_IDLE = "nina@happy_idle";

    /// <summary>
    /// Walking mode read by Update. "nodeWalk" advances along the path on arrival, and "walkToNode"
    /// stops and fires finishedEventName on arrival. Any other value, such as "stop" or one set
    /// through setState, gets no arrival handling.
    /// </summary>
    protected string state = string.Empty;
    /// <summary>
    /// Update cross-fades to this clip every frame, so assigning it is how the avatar switches
    /// animation.
    /// </summary>
    protected string animationName = "nina@happy_idle";
    /// <summary>
    /// Event dispatched once a walkToNode target is reached; an empty string means nothing is
    /// dispatched.
    /// </summary>
    protected string finishedEventName = string.Empty;

    protected string friendsShaderName = "Custom/FriendsShader";
    /// <summary>
    /// This order defines reel ids 0 to 3, matching the slots of items and allItems; the face reel
    /// is id 4.
    /// </summary>
    private string[] bodyParts = new string[] { "Hair", "Top", "Bottom", "Shoes" };
    /// <summary>
    /// One list of candidate meshes per reel id, in bodyParts order with faces last.
    /// </summary>
    private List<List<GameObject>> allItems;
    /// <summary>
    /// The mesh currently shown for each reel id, one entry per list in allItems.
    /// </summary>
    private List<GameObject> items;
    private List<GameObject> meshHair;
    private List<GameObject> meshTop;
    private List<GameObject> meshBottom;
    private List<GameObject> meshShoes;
    private List<GameObject> meshFaces;


    public AvatarFacade avatarFacade;
    protected FriendsGameSceneFacade gameSceneFacade;
    protected GameItem_CameraManager cameraManager;
    protected AudioFacade audioFacade;

    public AvatarItem avatar;
    protected GameObject girlPrefab;

    public override void init(TreeItem treeItemReference)
    {
        base.init(treeItemReference);

        gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;
        avatarFacade = Facades<AvatarFacade>.Instance;
        audioFacade = Facades<AudioFacade>.Instance;

        audioFacade.doBubbleSort = false;

        cameraManager = null;
        // The first child whose name includes "nina_prefab" holds the body meshes, so init needs
        // at least one such child.
        List<GameObject> gos = findAllChildrenWhosNameIncludes(gameObject, "nina_prefab");
        girlPrefab = gos[0];
		
		items = new List<GameObject>();
        meshHair = new List<GameObject>();
        meshTop = new List<GameObject>();
        meshBottom = new List<GameObject>();
        meshShoes = new List<GameObject>();
        meshFaces = new List<GameObject>();

        allItems = new List<List<GameObject>>();

        allItems.Add(meshHair);
        allItems.Add(meshTop);
        allItems.Add(meshBottom);
        allItems.Add(meshShoes);
        allItems.Add(meshFaces);		

        // Each child is sorted by the first two characters of its name, so every child name must
        // be at least two characters long. Reel meshes start hidden and face meshes stay visible.
        for (int i=0; i< girlPrefab.transform.GetChildCount(); i++)
        {
            GameObject go = girlPrefab.transform.GetChild(i).gameObject;
            string reelPrefix = go.name.Substring(0, 2);
            go.active = false;
            if (reelPrefix == "H_")
            {
                meshHair.Add(go);
            }
            else if (reelPrefix == "T_")
            {
                meshTop.Add(go);
            }
            else if (reelPrefix == "L_")
            {
                meshBottom.Add(go);
            }
            else if (reelPrefix == "S_")
            {
                meshShoes.Add(go);
            }
            else if (reelPrefix == "F_" || go.name == "Head" || go.name == "HeadMesh")
            {
                go.active = true;
                // The face renderer gets three separate copies of its material, each switched to
                // the friends shader, so each slot can carry its own colours.
                go.renderer.materials = new Material[] { new Material(go.renderer.material), new Material(go.renderer.material), new Material(go.renderer.material) };

                go.renderer.materials[0].shader = Shader.Find(friendsShaderName);
                go.renderer.materials[1].shader = Shader.Find(friendsShaderName);
                go.renderer.materials[2].shader = Shader.Find(friendsShaderName);
                meshFaces.Add(go);
            }
            else
            {
                go.active = false;
            }

            // Hidden children other than "Root" get the friends shader on their material, so reel
            // meshes already use it when a later update activates them.
            if (!go.active && go.name != "Root")
            {
                go.renderer.material.shader = Shader.Find(friendsShaderName);
            }
        }
        // Each reel starts on its first mesh, so each list needs at least one entry or this
        // indexing throws.
        items.Add(meshHair[0]);
        items.Add(meshTop[0]);
        items.Add(meshBottom[0]);
        items.Add(meshShoes[0]);
        items.Add(meshFaces[0]);
	}

    private void Start()
    {
        speed = targetSpeed;

        // Start finds girlPrefab again itself instead of relying on the value init stored.
        List<GameObject> gos = findAllChildrenWhosNameIncludes(gameObject, "nina_prefab");
        girlPrefab = gos[0];

        // All clips share layer 0, so CrossFade in Update blends from one clip to the next instead
        // of mixing clips across layers.
        girlPrefab.animation["nina@happy_idle"].layer = 0;
        girlPrefab.animation["nina@walking_8"].layer = 0;
        girlPrefab.animation["nina@joyful_jump"].layer = 0;
        girlPrefab.animation["nina@dance"].layer = 0;
        girlPrefab.animation["nina@cook"].layer = 0;
        girlPrefab.animation["nina@serve"].layer = 0;
        girlPrefab.animation["nina@sitting"].layer = 0;
        girlPrefab.animation[DEFAULT_IDLE].layer = 0;

        girlPrefab.animation.SyncLayer(0);
        // Playback is left to Update's per-frame CrossFade, starting from the idle clip.
        girlPrefab.animation.playAutomatically = false;
        girlPrefab.animation.Play(DEFAULT_IDLE);
    }

    public override void receiveEvent(TreeItem eventTreeItem)
    {
        // Every event TreeItem must carry an "event" string. Names not listed here do nothing
        // locally but still reach base.receiveEvent.
        string eventName = eventTreeItem.getItem("event").Value.String;
        switch (eventName)
        {
            case "setNodePathAndStart":
                PathHolder = eventTreeItem.getItem("newPath").Value.GameItem as GameItem_PathHolder;
                startNodeWalking();
                break;
            case "startNodeWalking":
                startNodeWalking();
                break;
            case "nextWalkNode":
                nextWalkNode();
                break;
            case "walkToNode":
                GameItem node = eventTreeItem.getItem("node").Value.GameItem;
                // "finishedEvent" is optional; without it nothing is dispatched on arrival.
                walkToNode(node.transform, eventTreeItem.getItem("finishedEvent") == null ? string.Empty : eventTreeItem.getItem("finishedEvent").Value.String);
                break;
            case "moveToNode":
                GameItem moveNode = eventTreeItem.getItem("node").Value.GameItem;
                moveToNode(moveNode.transform);
                break;
            case "stopWalk":
                // Unlike stopNodeWalk, this keeps currentNode, so a later "nextWalkNode" continues
                // from the same point in the path.
                state = "stop";
                animationName = DEFAULT_IDLE;
                isWalking = false;

                break;
            case "setState":
                state = eventTreeItem.getItem("state").Value.String;
                animationName = eventTreeItem.getItem("animation").Value.String;
                break;
            case "setAvatar":
                string item = eventTreeItem.getItem("avatarName").Value.String;
                makeGirlFromAvatar(item);
                break;
            case "setSameAsGirl":
                GameItem_Avatar sourceGirl = eventTreeItem.getItem("girl").Value.GameItem as GameItem_Avatar;
                makeGirlFromAvatar(sourceGirl);
                break;
            case "makeRandomAvatar":
                makeRandomAvatar();
                break;
            case "lookAt":
                lookAt(eventTreeItem.getItem("node").Value.GameItem);
                break;
            case "lookAtAngle":
                lookAtAngle(eventTreeItem.getItem("angle").Value.Float);
                break;
            case "teleportCameraInFront":
                break;
            case "startSelect":

                // Yaw 0, together with a camera placed 4.5 units along +z and turned to yaw 180,
                // leaves the avatar facing the camera.
                lookAtAngle(0);

                stopNodeWalk();
                animationName = "nina@wave";
                state = "idle";

                Camera girlCam = CameraManager.GetCamera("GirlCam");
                Vector3 newGirlCamPos = transform.position;
                newGirlCamPos.z += 4.5f;
                newGirlCamPos.y += 3.5f;
                girlCam.transform.position = newGirlCamPos;
                // A pitch of 11 degrees tilts the camera down from its height of 3.5 units onto
                // the avatar.
                girlCam.transform.eulerAngles = new Vector3(11, 180, 0);

                CameraManager.Select("MoveCam");
                CameraManager.TransitionTo("MoveCam", "GirlCam", 2, false, true);
                break;
            case "activateBodyPart":
                string bodyPartName = eventTreeItem.getItem("bodyPartName").Value.String;
                bool isActive = eventTreeItem.getItem("isActive").Value.Bool;
                activateBodyPart(bodyPartName, isActive);
                break;
            case "setMaterialForBodyPart":
                string partName = eventTreeItem.getItem("bodyPartName").Value.String;
                string materialName = eventTreeItem.getItem("materialName").Value.String;
                // The material is loaded by resource name and set as the shared material of every
                // child whose name contains partName.
                Material mat = (Material)Resources.Load(materialName, typeof(Material));

                List<GameObject> gos = findAllChildrenWhosNameIncludes(gameObject, partName);
                if(gos != null)
                {
                    foreach (GameObject bodyPart in gos)
                    {
                        bodyPart.renderer.sharedMaterial = mat;
                    }
                }
                break;
            case "takeAvatarPicture":

                Debug.Log(" ////    takeAvatarPicture");

                // The standingPose clip is played and frozen at its first frame with speed 0, so
                // the photo always shows the same pose. Update keeps cross-fading to this same
                // clip.
                animationName = "standingPose";
                girlPrefab.animation.Play(animationName);
                girlPrefab.animation[animationName].enabled = true;
                girlPrefab.animation[animationName].time = 0f;
                girlPrefab.animation[animationName].normalizedTime = 0f;
                girlPrefab.animation[animationName].speed = 0.0f;

                // takePhoto contains no yield, so this call runs its whole body at once and
                // returns null.
                takePhoto();
                break;
        }
        base.receiveEvent(eventTreeItem);
    }
    private IEnumerator takePhoto()
    {
        Camera picCam = CameraManager.GetCamera("PictureCam");
        Vector3 newPicCamPos = transform.position;
        // The camera sits 12.5 units along -z and 2 units up with zero rotation, looking along +z.
        // lookAt then turns the avatar toward it.
        newPicCamPos.z -= 12.5f;
        newPicCamPos.y += 2f;
        picCam.transform.position = newPicCamPos;
        picCam.transform.eulerAngles = new Vector3(0, 0, 0);

        lookAt(gameSceneFacade.getGameItemReference("PictureCam").Value.GameItem);

        int resWidth = 130;
        int resHeight = 225;

        // 130 by 225 pixels with a 24-bit depth buffer, so the avatar renders with correct depth
        // ordering.
        RenderTexture picRenderTexture = new RenderTexture(resWidth, resHeight, 24);
        picCam.targetTexture = picRenderTexture;

        Texture2D avatarImageTex = new Texture2D(resWidth, resHeight, TextureFormat.ARGB32, false);
        picCam.Render();

        // ReadPixels reads from the active render texture, so the camera's texture has to be made
        // active first.
        RenderTexture.active = picRenderTexture;
        avatarImageTex.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

        // Detaching the texture makes the camera render to the screen again before the texture is
        // destroyed.
        picCam.targetTexture = null;
        RenderTexture.active = null; //Destroy the RenderTexture
        UnityEngine.Object.Destroy(picRenderTexture);


        // Save photo to Player facade
        byte[] photoBytes = avatarImageTex.EncodeToPNG();
        UnityEngine.Object.Destroy(avatarImageTex);
        // Stored as Base64 text of the PNG bytes, then handed to the scene facade to save.
        Facades<PlayerDataFacade>.Instance.avatarImage = Convert.ToBase64String(photoBytes);
        gameSceneFacade.saveAvatarImage();

        return null;
    }

    /// <summary>
    /// "Face" maps to 4 and names in bodyParts map to their index. Any other name maps to 0, the
    /// hair reel.
    /// </summary>
    private int bodyPartID(string part)
    {
        if (part == "Face") return 4; //Face is not store in this array, so just make an exception

        for (int i=0; i< bodyParts.Length; i++)
        {
            if (bodyParts[i] == part) { return i; }
        }

        return 0;
    }

    public void makeGirlFromAvatar(GameItem_Avatar girl)
    {
        // Takes the other avatar's AvatarItem through getCopy, then rebuilds the meshes from it.
        avatar = girl.avatar.getCopy();
        updateBody();
    }

    public void makeGirlFromAvatar(string avatarName)
    {
        avatar = avatarFacade[avatarName].getCopy();
        updateBody();

    }


    public void makeRandomAvatar()
    {
        ApparelFacade apparelFacade = Facades<ApparelFacade>.Instance;
        avatar = avatarFacade.getRandomAvatar();

        Debug.Log("++ USING - " + avatar.avatarName + " - " + avatar.isRealFriend);
        // Real friend avatars are shown as stored; the others get random skin, eyes and apparel
        // first.
        if (avatar.isRealFriend )
        {            
            updateBody();             
        }
        else
        {           

            int newSkinColour = 0;
            // Random.Range with ints excludes its upper bound, so this check passes one time in
            // five and then picks a skin index from 5 to 9; otherwise the index is 0 to 4. For
            // example, a roll of 0 followed by 7 gives skin colour 7.
            if (UnityEngine.Random.Range(0, 5) == 0)
            {
                newSkinColour = UnityEngine.Random.Range(5, 10);
            }
            else
            {
                newSkinColour = UnityEngine.Random.Range(0, 5);
            }

            avatar.skinColor = avatarFacade.skinPalette.getColor(newSkinColour);
            avatar.setEyeColor(avatarFacade.eyePalette.getRandomColor());


            // Slots 0 to 3 are hair, top, bottom and shoes, so apparelItems needs at least four
            // entries.
            for (int i = 0; i < 4; i++)
            {
                avatar.apparelItems[i] = apparelFacade.getRandomItem(i);
                avatar.apparelItems[i].Color = avatarFacade.getRandomColourForBodyPart(i);
            }

            updateBody();
        }
    }
    public void updateBody()
    {
        // Each apparel slot index doubles as the reel id.
        for (int i = 0; i < avatar.apparelItems.Count; i++)
        {
            updateBodyPartMeshMaterial(i, avatar.apparelItems[i]);
        }
        // Face materials are replaced wholesale and body materials receive copied properties, so
        // the skin tone is reapplied after both.
        updateFaceMeshMaterial();
        updateSkinTone(avatar.skinColor); /// very important, so that every material has skintone
    }

    /// <summary>
    /// Stores the colour on the avatar and writes _SkinColor into every material of every shown
    /// mesh, including all three face materials.
    /// </summary>
    public void updateSkinTone(Color _colour)
    {
        avatar.setSkinColor(_colour);
        foreach (GameObject item in items)
        {   //materials are array, we need to change every material 
            foreach (Material mat in item.renderer.materials)
            {
                mat.SetColor("_SkinColor",_colour);
            }
        }
    }
    public void updateEyeColor(Color _colour)
    {
        avatar.setEyeColor(_colour);
        // The eye colour is kept in the face mesh's first material under _ClothingColor.
        items[4].renderer.materials[0].SetColor("_ClothingColor", _colour);
    }


    private void updateFaceMeshMaterial()
    {
        // Replaces all face materials, so colours set earlier on the face stay lost until they are
        // reapplied.
        items[4].renderer.materials = avatar.faceMaterials.ToArray();

    }
    private void updateBodyPartMeshMaterial(int reelID, ApparelItem apparelItem)
    {
        // For the face reel, an apparel item that has its own mesh only supplies materials.
        // Without a mesh, it goes through the same mesh swap as the other reels.
        if (reelID == 4 && apparelItem.mesh != null)  //For the eyes special case
        {
            items[reelID].renderer.materials = apparelItem.mesh.renderer.materials;
            return;
        }

        // A different mesh name hides the current mesh and activates each candidate whose name
        // matches; apparel naming "Head" also matches "HeadMesh". If nothing matches, items keeps
        // the now hidden old mesh. If several match, all are activated and the last becomes
        // current.
        if (items[reelID].name != apparelItem.MeshName)
        {
            items[reelID].active = false;
            foreach (GameObject mesh in allItems[reelID])
            {
				if(mesh.name == apparelItem.MeshName || (mesh.name=="HeadMesh" && apparelItem.MeshName == "Head"))
                {
                    items[reelID] = mesh;
                    mesh.active = true;
                }
            }
        }
        else
        {
            if (!items[reelID].active)
            {
                items[reelID].active = true;
            }
        }

        if (apparelItem.material != null)
        {
            // Overwrites the shown material's properties with those of the apparel material.
            items[reelID].renderer.material.CopyPropertiesFromMaterial(apparelItem.material);
        }

        if(reelID<4)
        {// except face mesh
            items[reelID].renderer.material.SetColor("_ClothingColor", apparelItem.Color);
        }    
    }

    public void updatePart(ApparelItem apparelItem, int reelID)
    {
        // The avatar records the change and the whole body is rebuilt, not just this reel.
        avatar.updatePart(reelID, apparelItem);
        updateBody();
    }

    public void activateBodyPart(string bodyPartName, bool isActive)
    {
        // Matching is by substring, so every child whose name contains bodyPartName is shown or
        // hidden.
        List<GameObject> gos = findAllChildrenWhosNameIncludes(gameObject, bodyPartName);
        if(gos != null)
        {
            foreach (GameObject bodyPart in gos)
            {
                bodyPart.active = isActive;
            }
        }
    }

    #region WALK
    private void walkToNode(GameItem_PathLocator _locator, string eventName)
    {
        walkToNode(_locator.transform, eventName);
    }

    private void walkToNode(Transform _transform, string eventName)
    {
        setWalkTarget(_transform);
        finishedEventName = eventName;
    }

    /// <summary>
    /// Looks up the scene's "PathHolder" reference whenever the field is null, so setting the
    /// property to null makes the next read fall back to the scene default.
    /// </summary>
    protected GameItem_PathHolder PathHolder
    {
        get
        {
            if (pathHolder == null && gameSceneFacade.getGameItemReference("PathHolder") != null)
            {
                pathHolder = gameSceneFacade.getGameItemReference("PathHolder").Value.GameItem as GameItem_PathHolder;
            }
            return pathHolder;
        }

        set
        {
            pathHolder = value;
        }
    }

    /// <summary>
    /// Snaps to the transform and clears isWalking without changing state or animation.
    /// </summary>
    public void moveToNode(Transform _transform)
    {
        transform.position = _transform.position;
        transform.rotation = _transform.rotation;

        isWalking = false;
    }

    protected void Update()
    {

        // Runs before the walking check, so animation changes apply even while standing still.
        girlPrefab.animation.CrossFade(animationName);

        if (!isWalking)
        {
            return;

        }

        if (state == "nodeWalk")
        {
            // The current yaw is captured before LookAt overwrites the rotation, giving both the
            // start and the end yaw of the turn.
            Vector3 currentRotation = transform.eulerAngles;
            currentRotation.x = 0;
            currentRotation.z = 0;
            transform.LookAt(targetPosition);
            Vector3 destinationRotation = transform.eulerAngles;
            destinationRotation.x = 0;
            destinationRotation.z = 0;

            // Shifts one yaw by 360 when the two sit on opposite sides of 0, so the turn goes the
            // short way. For example, current 10 and destination 350 become 370 and 350, a
            // 20-degree turn instead of 340.
            if (currentRotation.y <= 90 && destinationRotation.y >= 270)
            {
                currentRotation.y += 360;
            }
            else if (destinationRotation.y <= 90 && currentRotation.y >= 270)
            {
                destinationRotation.y += 360;
            }

            transform.eulerAngles = Vector3.RotateTowards(currentRotation, destinationRotation, Time.deltaTime, 5);
        }
        else
        {
            // Outside path walking, the avatar snaps to face the target instead of turning
            // gradually.
            transform.LookAt(targetPosition);
        }

        // Moves along its own facing, not straight at the target, by speed times frame time. The
        // point 20 units ahead only gives MoveTowards a direction. At speed 1.8 and 0.02 seconds
        // per frame, that is 0.036 units.
        Vector3 lookDirection = transform.forward * 20;
        transform.position = Vector3.MoveTowards(transform.position, transform.position + lookDirection, speed * Time.deltaTime);

        bool isHit = Vector3.Distance(transform.position, targetPosition) < hitRadius;

        switch(state)
        {
            case "nodeWalk":
                if (isHit)
                {
                    nextNode();
                }
                break;
            case "walkToNode":
                if (isHit)
                {
                    // Walking is reset before the finished event is dispatched, so a handler can
                    // start a new walk without it being undone afterwards.
                    stopNodeWalk();

                    if (this.finishedEventName.Length > 0)
                    {
                        this.treeItemReference.dispatchEvent(this.finishedEventName);
                    }

                    girlPrefab.animation.Stop();
                }
                break;
        }
    }

    public void startNodeWalking(GameItem_PathHolder path)
    {
        this.PathHolder = path;
        startNodeWalking();
    }

    private void startNodeWalking()
    {
        if (PathHolder == null)
        {
            return;
        }

        // firstNodeEvent fires before the avatar is placed on node 0.
        if (PathHolder.firstNodeEvent.Length > 0)
        {
            treeItemReference.dispatchEvent(PathHolder.firstNodeEvent);
        }

        currentNode = 0;
        // Teleports to node 0, after which nextNode targets node 1. With a single node, nextNode
        // wraps at once: without doLoop the walk stops and lastNodeEvent fires, and with doLoop
        // node 0 becomes the target.
        moveToNode(PathHolder.nodes[0].transform);
        state = "nodeWalk";
        animationName = "nina@walking_8";
        isWalking = true;
        nextNode();
    }

    /// <summary>
    /// Resumes a path walk from an event. It advances one node like nextNode but does not check
    /// that node's customEvent.
    /// </summary>
    private void nextWalkNode()
    {
        if (PathHolder == null)
        {
            return;
        }

        isWalking = true;
        state = "nodeWalk";
        animationName = "nina@walking_8";
        currentNode++;

        // Past the last node, the index wraps to 0. Without doLoop, the walk stops before
        // lastNodeEvent is dispatched and no new target is set.
        if (currentNode >= PathHolder.nodes.Length)
        {
            currentNode = 0;

            if(!PathHolder.doLoop)
            {
                stopNodeWalk();
            }

            if (PathHolder.lastNodeEvent.Length > 0)
            {
                treeItemReference.dispatchEvent(PathHolder.lastNodeEvent);
            }

            if (!PathHolder.doLoop)
            {
                return;
            }
        }

        // isWalking can only be false here if a handler of lastNodeEvent stopped the walk.
        if(isWalking)
        {
            setWalkTarget(PathHolder.nodes[currentNode]);
            state = "nodeWalk";
            animationName = "nina@walking_8";
        }
    }

    private void nextNode()
    {
        currentNode++;

        if (currentNode >= PathHolder.nodes.Length)
        {
            currentNode = 0;

            if (!PathHolder.doLoop)
            {
                stopNodeWalk();
            }

            // Dispatched after stopping, so when the path does not loop, handlers see the avatar
            // already idle.
            if (PathHolder.lastNodeEvent.Length > 0)
            {
                treeItemReference.dispatchEvent(PathHolder.lastNodeEvent);
            }

            if (!PathHolder.doLoop)
            {
                return; //just loop one time
            }
        }

        // A node with a customEvent halts the walk and leaves it to that event's handlers to
        // continue, for example through "nextWalkNode".
        if (PathHolder.nodes[currentNode].customEvent.Length > 0)
        {
            state = "nodeHit";
            stopNodeWalk();
            treeItemReference.dispatchEvent(PathHolder.nodes[currentNode].customEvent);
        }
        else
        {
            // setWalkTarget sets state to "walkToNode", so the next line restores "nodeWalk";
            // otherwise arrival would stop the avatar instead of advancing it.
            setWalkTarget(PathHolder.nodes[currentNode]);
            state = "nodeWalk";
            animationName = "nina@walking_8";
        }

    }

    public void stopNodeWalk()
    {
        animationName = DEFAULT_IDLE;
        state = "stop";
        isWalking = false;
        currentNode = 0;
    }

    /// <summary>
    /// Targets a fixed point as a single walk; path-following callers set state back to "nodeWalk"
    /// afterwards.
    /// </summary>
    private void setWalkTarget(Transform _transform)
    {
        isWalking = true;
        targetPosition = _transform.position;
        state = "walkToNode";
        animationName = "nina@walking_8";
    }

    private void setWalkTarget(GameItem_PathLocator _locator)
    {
        setWalkTarget(_locator.transform);
    }
    #endregion

    #region LOOK



    /// <summary>
    /// Resolved from the scene's "CameraManager" reference while the field is null. init clears the
    /// field, so each init forces a fresh lookup.
    /// </summary>
    private GameItem_CameraManager CameraManager
    {
        get
        {
            if (cameraManager == null)
            {
                cameraManager = gameSceneFacade.getGameItemReference("CameraManager").Value.GameItem as GameItem_CameraManager;
            }
            return cameraManager;
        }
    }

    /// <summary>
    /// Faces the node, then keeps only the yaw, so the avatar stays upright even when the node is
    /// higher or lower.
    /// </summary>
    private void lookAt(GameItem lookAtNode)
    {
        transform.LookAt(lookAtNode.transform.position);
        lookAtAngle(transform.eulerAngles.y);
    }

    private void lookAtAngle(float angle)
    {
        transform.eulerAngles = new Vector3(0, angle, 0);
    }
    #endregion
}
