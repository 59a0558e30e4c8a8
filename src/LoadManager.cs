/*
 * Runs a frame-driven state machine that fades a full-screen sprite between opaque black and
 * transparent, and tells the SceneManager when each fade ends. StartFadeIn and StartFadeOut only
 * set the mode. The next Update builds a Fade, and later Updates advance it until it reports done.
 * The finish state then calls back and idles in None. The nested Fade interpolates the sprite
 * colour on real time since startup, so it keeps running when Time.timeScale is zero.
 */
using UnityEngine;

public class LoadManager : MonoBehaviour{
   public const float FADE_TIME = 0.5f;
   public UISprite background;
   public SceneManager scene;
   public Fade fade;
   
   /// <summary>
   /// Starts in FadeIn rather than FadeInSet, so FadeIn does nothing while fade is null until a
   /// Fade is assigned or a Start method changes the mode.
   /// </summary>
   public Mode mode = Mode.FadeIn;
   public enum Mode{
      None ,
      FadeInSet ,
      FadeIn ,
      FinishFadeIn ,
      FadeOutSet ,
      FadeOut ,
      FinishFadeOut ,
   }

   void Update(){
      switch( mode ) {
      case Mode.None: 
         None();
         break;
      case Mode.FadeInSet: 
         FadeInSet();
         break;
      case Mode.FadeIn:
         FadeIn();
         break;
      case Mode.FinishFadeIn:
         FinishFadeIn();
         break;
      case Mode.FadeOutSet:
         FadeOutSet();
         break;
      case Mode.FadeOut:
         FadeOut();
         break;
      case Mode.FinishFadeOut:
         FinishFadeOut();
         break;
      }
   }
   

   void None(){
   }
   
   void FadeInSet(){
      background.enabled = true;
      fade = new Fade( background , FADE_TIME ,
         new Color(0 , 0 , 0 , 1) , new Color(0 , 0 , 0 , 0) );
      mode = Mode.FadeIn;
   }

   void FadeIn() {
      if( fade != null &&  fade.Update() == true ) {
         mode = Mode.FinishFadeIn;
      }
   }

   void FinishFadeIn(){
      this.background.enabled = false;
      this.scene.FinishFadeIn();
      mode = Mode.None;
   }


   void FadeOutSet(){
      background.enabled = true;
      fade = new Fade( background , FADE_TIME ,
         new Color(0 , 0 , 0 , 0) , new Color(0 , 0 , 0 , 1) );
      mode = Mode.FadeOut;
   }
   
   void FadeOut() {
      if( fade != null &&  fade.Update() == true ) {
         mode = Mode.FinishFadeOut;
      }
   }
   
   /// <summary>
   /// Unlike the fade-in path, the background stays enabled here, leaving the screen covered in
   /// opaque black.
   /// </summary>
   void FinishFadeOut(){
      this.scene.FinishFadeOut();
      mode = Mode.None;
   }


   public void StartFadeOut(){
      mode = Mode.FadeOutSet;
   }
   
   public void StartFadeIn(){
      mode = Mode.FadeInSet;
   }

   public class Fade{
      public UISprite sprite;
      public float time;
      public Color startColor;
      public Color endColor;
      public float startTime;
      public float progressTime;
      
      public Fade( UISprite sprite , float time , 
            Color startColor , Color endColor){
         this.sprite = sprite;
         this.time = time;
         this.startColor = startColor;
         this.endColor = endColor;
         this.sprite.color = this.startColor;
         // progressTime holds the start instant that Update subtracts from the current time.
         this.progressTime = Time.realtimeSinceStartup;
      }
      
      public bool Update(){
         // t is elapsed divided by time, and Color.Lerp clamps t to 0..1; with time 0.5, 0.25 s
         // elapsed gives alpha 0.5, and later frames hold the end colour.
         this.sprite.color = Color.Lerp( 
         startColor , endColor , 
         ( Time.realtimeSinceStartup - this.progressTime ) / this.time );
         if( this.time <= ( Time.realtimeSinceStartup - this.progressTime ) ) {
            return true;
         }
         return false;
      }
   }
}
