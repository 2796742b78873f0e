/*
 * Base for periodic collision checks run as a coroutine on the owning ship. The constructor starts
 * DetectTask, which stores the subclass's Detect result in Detected every UpdateInterval seconds
 * until StopDetection halts it and clears the flag.
 */
using System.Collections;
using UnityEngine;

public abstract class CollisionDetector
{
   protected readonly ShipController         Owner;
   protected readonly float                  UpdateInterval;
   private readonly   Coroutine              _DetectionTask;
   
   public    bool Detected { get; private set; }
   

   protected CollisionDetector(ShipController owner, float updateInterval)
   {
      Owner          = owner;
      UpdateInterval = updateInterval;
      // StartCoroutine runs DetectTask up to its first yield immediately, so the first Detect call
      // happens here, before a subclass constructor has set its own fields.
      _DetectionTask = Owner.StartCoroutine(DetectTask());
   }

   public void StopDetection()
   {
      Owner.StopCoroutine(_DetectionTask);
      // Clearing after stopping keeps a last true result from lingering once checks end.
      ResetDetected();
   }

   public IEnumerator DetectTask()
   {
      while (true)
      {
         Detected = Detect();
         yield return new WaitForSeconds(UpdateInterval);
      }
   }

   public void ResetDetected()
   {
      Detected = false;
   }

   protected abstract bool Detect();
}
