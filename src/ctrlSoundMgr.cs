/*
 * Plays audio clips through a pool of reusable AudioPlayer wrappers. Play takes a free player,
 * sets the clip and loop flag and starts it. A coroutine stops one-shot sounds and returns them to
 * the pool after the clip's length. Looping players stay out of the pool and are handed to the
 * caller.
 */
using UnityEngine;
using System.Collections;

public class AudioPlayer :objInPool
{
    public AudioSource AudioSource = null;

    public AudioPlayer()
    {
        // Every pooled source is added to the main camera's GameObject, so Camera.main must exist
        // when a player is created.
        AudioSource = Camera.main.gameObject.AddComponent<AudioSource>();
        AudioSource.playOnAwake=false;
    }
}

public class ctrlSoundMgr : ptnSingletonMono<ctrlSoundMgr>
{
    public AudioClip ACBtnConfirmClick = null;
    public AudioClip ACBtnCancelClick = null;
    public AudioClip ACScan = null;
    public AudioClip ACScanSuccess = null;
    public AudioClip ACRobotMotion = null;
    public AudioClip ACPhotoShot = null;

    private poolContainer<AudioPlayer> m_poolAudioPlayer = null;
    protected override void _InitStart ()
    {
        m_poolAudioPlayer = new poolContainer<AudioPlayer> (4,true);
    }


    public AudioPlayer Play(AudioClip AudioClip,bool bLoop=false)
    {
        // The null check covers the case where the pool hands out nothing; then nothing plays and
        // null is returned.
        AudioPlayer AudioPlayerInstance=m_poolAudioPlayer.GetFreeObject();
        if (AudioPlayerInstance != null) {
            AudioPlayerInstance.AudioSource.clip=AudioClip;
            AudioPlayerInstance.AudioSource.loop=bLoop;
            AudioPlayerInstance.AudioSource.Play();
            if(bLoop==false)
                StartCoroutine(_CallbackRecycle(AudioClip.length,_AudioEndCallBack,AudioPlayerInstance));
        }
        return AudioPlayerInstance;
    }

    private delegate void CallbackAudioEnd(AudioPlayer AudioPlayer);

    private void _AudioEndCallBack(AudioPlayer AudioPlayer)
    {
        AudioPlayer.AudioSource.Stop ();
        m_poolAudioPlayer.Recycle (AudioPlayer);
    }

    private IEnumerator _CallbackRecycle(float fDelayTime, CallbackAudioEnd cbFunction,AudioPlayer AudioPlayer) 
    {
        yield return new WaitForSeconds (fDelayTime);
        cbFunction (AudioPlayer);
    }
}
