/*
 * Plays a timed conversation read from XML text assets, then fades the scene out and loads the
 * next one. Start builds a DialoguePart for each child of the node named by the current score. It
 * then starts one coroutine per part that waits the part's delay, shows it, waits its duration and
 * hides it. All coroutines start together, so every delay counts from scene start, not from the
 * end of the previous part. Four seconds after Start, Finish fades out, and Exit loads the scene
 * named by the last nextscene attribute found, or "loading" if there is none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class Dialogue : MonoBehaviour {

	public TextAsset[] dialogues;
	ArrayList parts = new ArrayList(); 
	
	float FadeOutSpeed = 0.5f;
	float Duration;
	string NextScene;

	protected void Awake (){
		
		Debug.Log("dialogue!");
		Time.timeScale = 1.0f;
	}

	// Use this for initialization
	void Start () {
		Invoke("Finish", 4.0f);
		
		foreach(TextAsset dial in dialogues) {
		
			string str = dial.text;
			
			LevelMission mis = LevelMission.GetFromSerializedString(str);
			XmlDocument doc = mis.XMLdoc;
			XmlNode node = doc.SelectSingleNode("/misson/dialogues/" + GameManager.instance.CurrentScore);
			
			if(node == null) {
				// An asset without this score has no lines to add; the other assets are still read.
				continue;
			}
			
			for (int i = 0; i < node.ChildNodes.Count; i++) {
				XmlAttribute attr = node.ChildNodes[i].Attributes[0];
				
				DialoguePart part = new DialoguePart();
				// The first character of the attribute value is dropped before the object lookup.
				// The child elements are read by position, in the order text, delay, duration,
				// bounce.
				string targetName = attr.Value.Remove(0, 1);
				part.Target = FindTarget(targetName);
				XmlNode textNode  = node.ChildNodes[i].ChildNodes[0];
				part.Text = textNode.InnerText;
				XmlNode delayNode = node.ChildNodes[i].ChildNodes[1];
				part.Delay = float.Parse(delayNode.InnerText);
				XmlNode durationNode = node.ChildNodes[i].ChildNodes[2];
				part.Duration = float.Parse(durationNode.InnerText);
				XmlNode bounceNode = node.ChildNodes[i].ChildNodes[3];
				part.UseBounce = bool.Parse(bounceNode.InnerText);
				
				parts.Add(part);
				}
				
				if((node as XmlElement).HasAttribute("nextscene")) {
					XmlAttribute nextSceneAttr = (node as XmlElement).GetAttributeNode("nextscene");
					NextScene = nextSceneAttr.Value;
					
				}
		}
		
		foreach(DialoguePart part in parts){
			StartCoroutine(StartPart(part));
			Duration += part.Delay + part.Duration;
		}
	}
	
	Character FindTarget(string targetName) {
	
		return GameObject.Find(targetName).GetComponent<Character>();
	
	}
	
	IEnumerator StartPart(DialoguePart part) {
		yield return new WaitForSeconds(part.Delay);
		part.Show();
		yield return new WaitForSeconds(part.Duration);
		part.Hide();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Finish() {
		FadeInOut fader = Camera.mainCamera.gameObject.GetComponent<FadeInOut>();
		fader.fading = true;
		fader.fadeSpeed = FadeOutSpeed;
		fader.FadeOut();
		// At a FadeOutSpeed of 0.5, the scene loads 1 / 0.5 = 2 seconds after the fade starts.
		Invoke("Exit", 1.0f / FadeOutSpeed);
	}
	
	void Exit() {
		if(NextScene == null) {
			Application.LoadLevel("loading");
		}
		else {
			Application.LoadLevel(NextScene);
		}
	}
}
