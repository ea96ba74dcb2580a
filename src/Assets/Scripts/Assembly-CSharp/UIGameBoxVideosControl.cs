/*
 * Keeps a list of at most three video boxes, with the newest placed first in the content. Awake
 * subscribes Init to the UI init event, and Init destroys the current boxes and clears has_loaded.
 * The next non-loading Update sorts the engine's videos by Id and adds boxes for the ones in an
 * active phase. Each frame it also publishes Pending videos that are manual or
 * publish-as-soon-as-possible. Boxes leave the list through RemoveVideoBox, which also updates the
 * gamepad panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGameBoxVideosControl : MonoBehaviour {
	public GameObject originalBoxVideo;
	public Transform trContent;
	public List<UIGameBoxVideo> instances;
	/// <summary>
	/// Every new box is placed at this one local y.
	/// </summary>
	private float[] desiredYs = new float[] { -18F };
	private const float distanceBetween = 250f;
	/// <summary>
	/// False after Init, so the next Update rebuilds the boxes from the engine list.
	/// </summary>
	private bool has_loaded;

	void Awake() {
		Game.eventUIShouldInit += Init;
		TutorialManager.OnTutorialLoaded += OnTutorialReady;
		TutorialManager.OnTutorialChange += OnTutorialChange;
	}

	void Start() {
		Init();
	}

	void Init() {
		has_loaded = false;
		if (instances != null)
		{
			foreach (UIGameBoxVideo ub in instances)
			{
				Destroy(ub.gameObject);
			}
		}
		instances = new List<UIGameBoxVideo>();
		originalBoxVideo.SetActive(false);
	}

	/// <summary>
	/// The gamepad panel starts only when there is at least one box.
	/// </summary>
	public void Open() {
		if (instances.Count > 0) GamepadGUIController.instance.StartPanel(gameObject);
	}

	void OnDestroy() {
		TutorialManager.OnTutorialLoaded -= OnTutorialReady;
		TutorialManager.OnTutorialChange -= OnTutorialChange;
		Game.eventUIShouldInit -= Init;
	}

	void OnTutorialReady() {
		if ( !Engine.Get().tutorial.IsCompleted<TutorialStateVideo>() ) {
		}
	}

	void OnTutorialChange(TutorialState.EObjective objCompleted) {
		if ( !Engine.Get().tutorial.IsCompleted<TutorialStateVideo>() && objCompleted == TutorialState.EObjective.Publicar) {
		}
	}
	
	public void AddVideo(VideoMaker video) {
		if (instances.Count >= 3) { //Painfully hackish
			// For example, adding a fourth video destroys the box at index 0, the oldest added.
			UIGameBoxVideo temp = instances[0];
			instances.RemoveAt(0);
			Destroy(temp.gameObject);
		}
		GameObject tempGo = (GameObject) Instantiate (originalBoxVideo);
		tempGo.transform.SetParent(trContent);
		tempGo.transform.localPosition = new Vector3(0f, desiredYs[0], 0f);
		tempGo.transform.localRotation = Quaternion.identity;
		tempGo.transform.localScale = Vector3.one;
		// Moving the box to the first sibling puts the newest box first in the layout.
		tempGo.transform.SetAsFirstSibling();
		UIGameBoxVideo uibxv = tempGo.GetComponent<UIGameBoxVideo>();
		if (uibxv != null) {
			instances.Add(uibxv);
			uibxv.gameObject.SetActive(true);
			uibxv.SetData(video, this);
		}
	}

	/// <summary>
	/// With no boxes left the gamepad panel ends; otherwise an active panel is reset to reflect the
	/// changed list.
	/// </summary>
	public void RemoveVideoBox(UIGameBoxVideo vb) {
		instances.Remove(vb);
		if ( instances.Count <= 0 ) {
			GamepadGUIController.instance.EndPanel(gameObject);
		}
		else if ( GamepadGUIController.instance.IsPanelActive(gameObject) ) {
			GamepadGUIController.instance.ResetPanel();
		}
	}

	void Update() {
		if (Game.instance.loading) return;
		if (!has_loaded)
		{
			// Sorting by Id means that, with the three-box cap, the boxes with the three highest
			// Ids remain.
			Engine.Get().videoMaker.Sort(
			delegate(VideoMaker x, VideoMaker y)
			{
				return x.data.Id.CompareTo(y.data.Id);
			}
			);
			for (int i = 0; i < Engine.Get().videoMaker.Count; i++)
			{
				VideoMaker auxVideo = Engine.Get().videoMaker[i];
				
				// Keeps phases after Editing in enum order, except Pending, Finish, Reward and
				// WaitingNeeds. Vlog and Interview videos must also be past Pending.
				if ((int)auxVideo.status > (int)VideoMaker.EState.Editing 
				    && auxVideo.status != VideoMaker.EState.Pending 
				    && auxVideo.status != VideoMaker.EState.Finish 
				    && auxVideo.status != VideoMaker.EState.Reward 
				    && auxVideo.status != VideoMaker.EState.WaitingNeeds)
				{
					
					if(auxVideo.videoType == VideoMaker.VideoType.Vlog || auxVideo.videoType == VideoMaker.VideoType.Interview)
					{
						if((int)auxVideo.status > (int)VideoMaker.EState.Pending )
						{
							AddVideo(auxVideo);
						}
					}
					else
					{
						AddVideo(auxVideo);
					}
				}
			}
			has_loaded = true;
		}
		for (int i = 0; i < Engine.Get().videoMaker.Count; i++)
		{
			VideoMaker auxVideo = Engine.Get().videoMaker[i];
			if (auxVideo.status == VideoMaker.EState.Pending) //Not active videos
			{
				// A Pending video with Automatic 0 or Publish_asap 1 is finished at the current
				// day and gets a box.
				if (auxVideo.data.Automatic == 0 || auxVideo.data.Publish_asap == 1) //Waiting for youtuber to publish
				{
					auxVideo.finishPublish(Engine.Get().current_day);
					AddVideo(auxVideo);
				}
			}
		}
	}

	public void CleanDirtyVideos() {
		// i advances only when nothing is removed, so the element shifted into slot i is checked
		// too.
		for (int i = 0; i < instances.Count; )
		{
			UIGameBoxVideo vbox = instances[i];
			// A box is removed when no engine video has the same Id.
			if (Engine.Get().videoMaker.Find(delegate(VideoMaker v) {
				return v.data.Id == vbox.video.data.Id;
			}) == null)
			{
				instances.RemoveAt(i);
				Destroy(vbox.gameObject);
			}
			else
			{
				i++;
			}
		}
	}
    
    /// <summary>
    /// Linear search by video Id that returns null when no box matches.
    /// </summary>
    public UIGameBoxVideo FindBoxVideo(long id)
    {
        foreach(UIGameBoxVideo vbox in instances)
        {
            if(id == vbox.video.data.Id)
                return vbox;
        }   
        return null;
    }
}
