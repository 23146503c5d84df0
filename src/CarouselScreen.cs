/*
 * Places empty holder objects in a ring around this object and turns the ring so a chosen slot
 * faces forward. changeNumberOfSlots builds the ring and moves existing children over to the new
 * holders. moveToIdx sets a start and a target angle, and Update eases between them each frame
 * while also spinning the current slot. placeObjectAt and clearSlot fill and empty holders, and
 * IsMoving reports whether an ease is still running.
 */
using UnityEngine;
using DeepThought;


public class Carousel : MonoBehaviour
{
    public int numberOfSlots = 18;
    /// <summary>
    /// Count the ring was last built with. Update compares it with the public numberOfSlots, so
    /// editing that field rebuilds the ring.
    /// </summary>
    private int actualNumberOfSlots;
    public int currentIdx = 0;
    private int previousIdx = 0;
    public GameObject[]
        slots;
        
    public float radius = 1; 
    
    
    float previousRotation;
    float targetRotation;
    float totalMoveTime;
    float moveTime;
    
    void Start() {
        changeNumberOfSlots(numberOfSlots);
    }
       
    void Update() {
        // rotate slot
        Vector3 e = slots[currentIdx].transform.eulerAngles;
        e.y += Time.deltaTime * 50;
        slots[currentIdx].transform.eulerAngles = e;
        
        if(numberOfSlots != actualNumberOfSlots) {
            changeNumberOfSlots(numberOfSlots);
        }
        
        if(moveTime <= 0) {
            return;
        }
        // moveTime drains four times faster than real time, so a moveTime of 1 finishes in a
        // quarter of a second.
        moveTime -= Time.deltaTime * 4;
        
        // Progress from 0 to 1. It is clamped because the last frame can push moveTime below zero.
        float valFrom01 = Mathf.Max(0, Mathf.Min(1, 1 - moveTime/totalMoveTime));
        
        Vector3 newVect = transform.localEulerAngles;
        newVect.y = Mathf.SmoothStep(previousRotation, targetRotation, valFrom01);
        transform.localEulerAngles = newVect;
    }
    
    public void changeNumberOfSlots(int newNumberOfSlots) {
        GameObject[] newSlots = new GameObject[newNumberOfSlots];
        
        // -- create new slots
        float angStep = 360f / newNumberOfSlots;
        for(int i=0; i<newNumberOfSlots; i++) {
            newSlots[i] = new GameObject();
            newSlots[i].transform.parent = transform;
            
            newSlots[i].transform.localPosition = Vector3.zero;
            
            Vector3 r = newSlots[i].transform.localEulerAngles;
            r.y += angStep * i;
            newSlots[i].transform.localEulerAngles = r;
            
            newSlots[i].transform.position += newSlots[i].transform.forward * radius;
            
            if(slots != null && i < slots.Length && slots[i].transform.childCount > 0) {
                // Walks the children backwards because reparenting removes each one from the old
                // holder and shifts the indices of those after it. Local rotation is saved first
                // and restored under the new holder.
                for(int j=slots[i].transform.childCount - 1; j>=0; j--) {
                    GameObject childObj = slots[i].transform.GetChild(j).gameObject;
                    
                    Vector3 e = childObj.transform.localEulerAngles;
                    childObj.transform.parent = newSlots[i].transform;
                    childObj.transform.localPosition = Vector3.zero;
                    childObj.transform.localEulerAngles = e;
                }
                Destroy(slots[i]);
            }
        }
        
        slots = newSlots;
        numberOfSlots = newNumberOfSlots;
        actualNumberOfSlots = newNumberOfSlots;
    }
    
    public void moveToIdx(int idx, float moveTime) {
        idx = Mathf.Max(0, Mathf.Min(idx, actualNumberOfSlots));
                
        previousRotation = transform.localEulerAngles.y;
        targetRotation = (idx) * (360f / numberOfSlots);
        
        // Unwraps across 0/360 so the ease takes the short way. From 30 to 300 the start becomes
        // 390, so the ring turns back 90 degrees instead of forward 270.
        if(previousRotation <= 90 && targetRotation >= 270) { 
            previousRotation += 360;
        } else if(targetRotation <= 90 && previousRotation >= 270) {
            targetRotation += 360;
        }

        totalMoveTime = moveTime;
        this.moveTime = moveTime;
    }
    
    public void placeObjectAt(GameObject objectToPlace, int slotIdx) {
        slotIdx = Mathf.Max(0, Mathf.Min(slotIdx, actualNumberOfSlots - 1));
        
        objectToPlace.transform.parent = slots[slotIdx].transform;
        objectToPlace.transform.localPosition = Vector3.zero;
    }
    
    public void clearSlot(int slotIdx) {
        slotIdx = Mathf.Max(0, Mathf.Min(slotIdx, actualNumberOfSlots - 1));
        
        if(slots[slotIdx].transform.childCount == 0) {
            return;
        }
        
        for(int j=0; j<slots[slotIdx].transform.childCount; j++) {
            Destroy(slots[slotIdx].transform.GetChild(j).gameObject);
        }
    }
    
    public bool IsMoving {
        get {
            return moveTime > 0;
        }
    }
}


public class CarouselScreen : FriendsScreen {
    
}
