/*
 * Drives the on-screen status display for the object named "Boy": each frame it copies six of the
 * Boy's stat getters into debug text meshes and five of them into bar widgets, then runs a
 * countdown that sometimes shows a randomly chosen line in a speech bubble. Start resolves the Boy
 * and every child by exact name and caches the references, so the scene must hold those names
 * before the first Update reads them. When the countdown expires, the health and happiness values
 * are compared with 0.5 to choose which phrase table to draw from.
 */
using UnityEngine;

/// <summary>
/// Keeps only cached references and the speech countdown; every value shown is read fresh from the
/// Boy each frame, so no display state carries over between frames.
/// </summary>
public class HUD : MonoBehaviour
{
	// Inspector exposed
	[SerializeField]
	private float m_MolySpeechDelaySeconds = 20.0f;

	/// <summary>
	/// Seconds before the very first speech line; after that, each line shown resets the countdown
	/// to m_MolySpeechDelaySeconds, so with both at 20 a line appears about every 20 seconds of
	/// scaled game time.
	/// </summary>
	[SerializeField]
	private float m_MolySpeechDelayInitialSeconds = 20.0f;
	
	// Debug values
	private TextMesh m_BowelsValue;
	/// <summary>
	/// Dirtiness is shown only as debug text; no bar is driven by it.
	/// </summary>
	private TextMesh m_DirtyValue;
	private TextMesh	 m_HungerValue;
	private TextMesh	 m_TiredValue;
	private TextMesh	 m_HealthValue;
	private TextMesh	 m_HappinessValue;
	
	// Bars
	private HUDBar	m_HealthBar;
	private HUDBar	m_HappinessBar;
	/// <summary>
	/// Driven by the Boy's bowels value, not by a toilet-named getter.
	/// </summary>
	private HUDBar	m_ToiletBar;
	private HUDBar	m_HungerBar;
	private HUDBar	m_TiredBar;
	
	// Moly Speech
	private Speechbubble m_MolySpeechBubble;
	/// <summary>
	/// Counts down in seconds; it only goes to or below zero when a line is due, and it is reset
	/// only when a line is actually shown.
	/// </summary>
	private float			 m_MolySpeechTimer;
	
	// Boy
	private Boy		m_Boy;
	


	// Use this for initialization
	void Start () 
	{
		// Debug
		GameObject	debugger	   = transform.FindChild("DebugHUD").gameObject;
		// These six names are looked up under the DebugHUD child, not the HUD root; FindChild
		// returns null for a missing name, so the GetComponent call on it throws.
		m_BowelsValue 		= debugger.transform.FindChild("BowelsValue").GetComponent<TextMesh>();
		m_DirtyValue  		= debugger.transform.FindChild("DirtyValue").GetComponent<TextMesh>();
		m_HungerValue 		= debugger.transform.FindChild("HungerValue").GetComponent<TextMesh>();
		m_TiredValue  		= debugger.transform.FindChild("TiredValue").GetComponent<TextMesh>();
		m_HealthValue 		= debugger.transform.FindChild("HealthValue").GetComponent<TextMesh>();
		m_HappinessValue   	= debugger.transform.FindChild("HappinessValue").GetComponent<TextMesh>();
		
		// Bars
		m_Boy				= GameObject.Find("Boy").GetComponent<Boy>();
		// The bars are direct children of this object's transform, unlike the debug texts above.
		m_HealthBar         = transform.FindChild("HealthBar").GetComponent<HUDBar>();
		m_HappinessBar      = transform.FindChild("HappinessBar").GetComponent<HUDBar>();
		m_ToiletBar         = transform.FindChild("ToiletBar").GetComponent<HUDBar>();
		m_HungerBar         = transform.FindChild("HungerBar").GetComponent<HUDBar>();
		m_TiredBar          = transform.FindChild("TiredBar").GetComponent<HUDBar>();
		
		// Moly speech bubble
		m_MolySpeechBubble  = transform.FindChild("MolySpeechbubble").GetComponent<Speechbubble>();
		// Seeding from the initial delay rather than the regular delay lets the first line come
		// sooner or later than the rest.
		m_MolySpeechTimer = m_MolySpeechDelayInitialSeconds;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Debug
		m_BowelsValue.text = m_Boy.GetBowels().ToString("n2");
		// The "n2" numeric format gives two decimal places with the current culture's separators,
		// so a dirtiness of 0.456 shows as "0.46".
		m_DirtyValue.text  = m_Boy.GetDirtiness().ToString("n2");
		m_TiredValue.text  = m_Boy.GetTiredness().ToString("n2");
		m_HungerValue.text = m_Boy.GetHunger().ToString("n2");
		m_HealthValue.text = m_Boy.GetHealth().ToString("n2");
		m_HappinessValue.text = m_Boy.GetHappiness().ToString("n2");
		
		// Health bar
		m_HealthBar.SetRatio(m_Boy.GetHealth());
		// Getter values go to SetRatio unscaled; the same health and happiness numbers are
		// compared with 0.5 in UpdateMolySpeech.
		m_HappinessBar.SetRatio(m_Boy.GetHappiness());
		
		// Toilet needs bar
		m_ToiletBar.SetRatio(m_Boy.GetBowels());
		
		// Hunger and tiredness are passed the same unscaled way.
		m_HungerBar.SetRatio(m_Boy.GetHunger());
		m_TiredBar.SetRatio(m_Boy.GetTiredness());
		
		// Runs last and reads the Boy's getters again itself; it uses nothing the bar updates
		// above produce.
		UpdateMolySpeech();
	}
	
	void	UpdateMolySpeech()
	{
		// Time.deltaTime is scaled by Time.timeScale, so the countdown stalls while the time scale
		// is zero.
		m_MolySpeechTimer -= Time.deltaTime;
		if (m_MolySpeechTimer <= 0.0f)
		{
			// An empty string marks that no phrase table was chosen; the length check below relies
			// on it.
			string speech = string.Empty;
			
			// Health is checked first, so it takes priority: health 0.3 with happiness 0.9 gives a
			// low-health line, health 0.8 with happiness 0.2 gives a low-happiness line, and
			// health 0.8 with happiness 0.7 gives a high-happiness line.
			if (m_Boy.GetHealth() < 0.5)
			{
				speech	= GetLowHealthString();	
			}
			else if (m_Boy.GetHappiness() < 0.5)
			{
				speech  = GetLowHappinessString();	
			}
			else if (m_Boy.GetHappiness() >= 0.5)
			{
				speech  = GetHighHappinessString();
			}
			else if (m_Boy.GetHealth() >= 0.5)
			{
				speech  = GetHighHealthString();
			}
			

			
			// If no phrase was chosen, the timer is left at or below zero, so this branch is tried
			// again on every following frame until a line is shown.
			if (speech.Length > 0)
			{
				// The timer resets only after a line is handed to the bubble, which gives the full
				// regular delay before the next line.
				m_MolySpeechBubble.ShowText( speech );
				m_MolySpeechTimer = m_MolySpeechDelaySeconds;				
			}
		}
	}	
	
	/// <summary>
	/// Each phrase method builds its array literal on every call, but it is called only when the
	/// countdown expires, not every frame.
	/// </summary>
	string	GetLowHealthString()
	{
		string[] phrases     = {
			"The boy's health is dropping, so this is a great time to bond!", 
			"Every feeling is showin in his face- the nostrils are flaring dynamically \nto show how much cancer he's got, and the eyes are bleeding\n to say he wants your affection",
			"This malnutrition paints a wonderful backdrop to our bonding experience!",
			"This is an emotional bond far beyond what you get with real people - those\n scars and sores will actually heal if I love him hard enough!",
			"As you watch this boy die, it triggers an emotional reaction. This is art. This is love!",
			"We tried making a healthy Timmy, but we found\nthis descent into illness far more poignant",
			"Wow, just look at what we're doing here!",
			"Now this is just delightful isn't it!",
			"Are you seeing this?  Amazing stuff, so poignant!",
			"Hmm yes, feel Timmy's plight!",
			
			"This is just unbelievable, isn't it!",
			"Cradle this poor boy through his illness!",
			"We are working on a wig peripheral which you can\n stroke to soothe Timmy, or comb to groom him!",
			"Now I know we've made some claims about simulating Timmy's body\n down to the atomic level.  What you see here is similar to that, but\n actually decided it's more fun not to!",
			"Oh little Timmy, will you ever get that second lung?",
			
			"Do you see what we've created here?",
			"What he eats is important.  His health will go down if it's bad for him.",
			"You can raise his health by encouraging him to eat health food or sleep in his bed!",
			"Let's just wait and see what he does here...",
			"Honestly this game really is good- Kevin has played it haven't you? \n It really is good, isn't it Kevin?",
			
			"Wow! Are you getting this?",
			"Timmy's mind is stored in the cloud, so his intelligence\n fluctuates with on your wifi connection!",
			"Get inside his mindset- who is this Timmy?",
			"Everything he does is all for you.",
			"Remember Timmy will go to the toilet or eat or sleep the instant that bar fills up,\n so make sure he's in the right place when it does.",
			
			"Could this be the Citizen Kane of games?",
			"Jump up on your sketeboard peripheral now and take Timmy\n for a quick spin around the room... Quick isn't he!",
			"Keep an eye on his health bar.",
			"This truly is what it's like to be a god... of bubbles.",
			"We felt a bubble was the most appropriate vessel through which to love a boy like Timmy,",
			
			"On a side not, did you know I once ate a live snake?  Delicious.",
			"Compared to the months I spent in that cube waiting for a winner to free me,\n developing Timmy has been a walk in the park!",
			"Wonderful isn't it!",
			"And just watch what he does here...",
			"Click on Timmy to scold him if he does the wrong thing.",
			
			"Now here is something nobody has done before- based on your choices,\n Timmy can become good or evil!  What a concept!",
			"Brilliant.",
			"Simply amazing.",
			"What a little hero!",
			"Sorry about Fable 3"
			
			
		};

		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// phrases.Length - 1 and stays inside the array.
		return phrases[Random.Range(0, phrases.Length)];
	}
	
	/// <summary>
	/// Chosen when health is at least 0.5 but happiness is below 0.5.
	/// </summary>
	string	GetLowHappinessString()
	{
		string[] phrases     = {
			"Timmy is sad about his relatives in that fire, perhaps we can\n cheer him up. Look there's a snail Timmy!", 
			"Everything you do is sculpting little Timmy's emotions.\n His bleak world view is a direct response to our influence!",
			"Just look how realistic that depression is! Now\n that has never been done in a game before!",
			"We actually went and saddened real boys\n and studied them, to perfect the emotions \n you see on little Timmy there",
			"Weep for Timmy. Feel his sadness",
			
			"Speak out loud to your screen now, tell Timmy you're there\n for him and just watch how he responds!\n It's like talking to a real basement boy.",
			"Oh Timmy, he sure is down... Interact with him. Heal him!",
			"Now this is just amazing!",
			"Remember Timmy will go to the toilet or eat or sleep the instant that bar fills up,\n so make sure he's in the right place when it does.",
			"Touch the screen now people, Timmy can feel that.",
			
			"I actually prefer this to talking to my real-life son!",
			"All hyperbole aside, this is the apex of all human experience.",
			"The weight of your hand on the mouse there is such a comfort\n to him.  Hold Timmy in your hand there, hold him tight.",
			"Now this really is wonderful.",
			"We're even simulating Timmy's dreams!  Last night he dreamt of a handrail!",
			
			"What he just did there took us months to perfect.",
			"Click on Timmy to scold him if he does the wrong thing.",
			"We are working on a wig peripheral which you can\n stroke to soothe Timmy, or comb to groom him!",
			"We're simulating each eyebrow seperately.",
			"Oh this is simply wonderul, isn't it!",
			
			"The design of timmy is actually an amalgamation of the world's leading boys.",
			"We have a minigame where you throw Timmy in a ditch!",
			"Compared to the months I spent in that cube waiting for a winner to free me,\n developing Timmy has been a walk in the park!",
			"What a thing to watch!",
			"Could this be the Citizen Kane of games?",
			
			"Tremendous!",
			"What he eats is important.  His health will go down if it's bad for him.",
			"Oh yes.",
			"Little Timmy WILL BLOW YOU AWAY!!",
			"Really tugs on the heartstrings doesn't he.",
			
			"As a bubble, you are free to develop a relationship with some real depth.",
			"This is simply astounding!",
			"Wonderful, isn't it!",
			"Get inside his mindset- who is this Timmy?",
			"We're thinking of putting in bosses, which will\n be Timmys personal hurdles.  You'll need a +2 tshirt\n to defeat The Spectre of Self-Doubt!",
			
			"Now here is something nobody has done before- based on your choices,\n Timmy can become good or evil!  What a concept!",
			"Each tooth simulating friction against his gums...",
			"To prove this is not a trick, I want you to tell Timmy that\n you hate him.  Look how sad that makes him!",
			"Not doing too well is he!",
			"He does look a little unhappy.",
			
			"Careful now, his happiness is dropping!",
			"I told them to make him do that!",
			"It's not about winning or losing, it's about being there for Timmy.",
			"You can really see the soul of the boy...",
			"And they said video games couldn't be art!"			
		};

		// Selection is uniform over entries, so a phrase listed twice in an array is picked twice
		// as often as a phrase listed once.
		return phrases[Random.Range(0, phrases.Length)];
	}
	
	/// <summary>
	/// Several entries in this array appear more than once, and each copy counts separately in the
	/// random pick.
	/// </summary>
	string	GetHighHealthString()
	{
		string[] phrases     = {
			"Timmy is now fit and strong. His body is your clay to mould or to crush as you see fit", 
			"Your friendship and bubblework have healed Timmy of his dislocated torso. Good for you!",
			"Keep this up and Timmy's kneecaps will return!",
			"You are maintaining the boy very well!",
			"Lovely boy work!  He is fit and healthy!",
			
			"Remember Timmy will go to the toilet or eat or sleep the instant that bar fills up,\n so make sure he's in the right place when it does.",
			"Click on Timmy to scold him if he does the wrong thing.",
			"Wonderful!",
			"Could this be the Citizen Kane of games?",
			"Oh, can you feel that?",
			
			"This is what it's all about.",
			"Get inside his mindset- who is this Timmy?",
			"Delightful.",
			"Simply Astonishing.",
			"Mmmmm, just brilliant.",
			
			"Yes, yes!",
			"Do you see what we've created here?",
			"What he eats is important.  His health will go down if it's bad for him.",
			"You can raise his health by encouraging him to eat health food or sleep in his bed!",
			"Let's just wait and see what he does here...",
			
			"Honestly this game really is good- Kevin has played it haven't you? \n It really is good, isn't it Kevin?",
			"Wow! Are you getting this?",
			"Timmy's mind is stored in the cloud, so his intelligence\n fluctuates with on your wifi connection!",
			"Get inside his mindset- who is this Timmy?",
			"Everything he does is all for you.",
			
			"Remember Timmy will go to the toilet or eat or sleep the instant that bar fills up,\n so make sure he's in the right place when it does.",
			"Could this be the Citizen Kane of games?",
			"Jump up on your sketeboard peripheral now and take Timmy\n for a quick spin around the room... Quick isn't he!",
			"Keep an eye on his health bar.",
			"This truly is what it's like to be a god... of bubbles.",
			
			"We felt a bubble was the most appropriate vessel through which to love a boy like Timmy,",
			"On a side not, did you know I once ate a live snake?  Delicious.",
			"Compared to the months I spent in that cube waiting for a winner to free me,\n developing Timmy has been a walk in the park!",
			"Wonderful isn't it!",
			"And just watch what he does here...",
			
			"Click on Timmy to scold him if he does the wrong thing.",
			"Now here is something nobody has done before- based on your choices,\n Timmy can become good or evil!  What a concept!",
			"Brilliant.",
			"Simply amazing.",
			"What a little hero!",
			
			"Sorry about Fable 3"
		};
		
		// Same uniform pick as the other tables; the result is never empty while the array holds
		// only non-empty strings.
		return phrases[Random.Range(0, phrases.Length)];
	}
	
	/// <summary>
	/// Chosen when health is at least 0.5 and happiness is at least 0.5.
	/// </summary>
	string	GetHighHappinessString()
	{
		string[] phrases     = {
			"And the bond between player and boy strengthens by the second!", 
			"Timmys worries about his dismembered uncle are a\n thing of the past! Your bonding has lifted him up!",
			"You are soaring through a sea of emotion, and\n you have this wonderful boy by your side!",
			"Feel that love just bursting from his little face!",
			"Who needs a spinal column when you're bonding with a\n mysterious bubble? Not this boy, he loves you!",
			
			"Remember Timmy will go to the toilet or eat or sleep the instant that bar fills up,\n so make sure he's in the right place when it does.",
			"Timmy thinks the world of you! Time to bring\n it all home and achieve the ultimate bond",
			"Times are hard for a boy with no lungs,\n but pointing him around in this room has melted his heart!",
			"You are bonding so hard with this boy! Let me\n just stand here and weep",
			"Click on Timmy to scold him if he does the wrong thing.",
			
			"Here comes that love I promised!",
			"Could this be the Citizen Kane of games?",
			"Oh my, how wonderful!",
			"You can see how much the little guy loves you.",
			"This is apectacular to watch.",
			
			"Once you achieve full love you will be granteda a\n look at what's inside him.  What is at the center of the boy?a\n  I assure you it will change your life.",
			"The design of timmy is actually an amalgamation of the world's leading boys.",
			"We have a minigame where you throw Timmy in a ditch!",
			"Compared to the months I spent in that cube waiting for a winner to free me,\n developing Timmy has been a walk in the park!",
			"What a thing to watch!",
			
			"Could this be the Citizen Kane of games?",
			"Tremendous!",
			"What he eats is important.  His health will go down if it's bad for him.",
			"Oh yes.",
			"Little Timmy WILL BLOW YOU AWAY!!",
			
			"Really tugs on the heartstrings doesn't he.",
			"As a bubble, you are free to develop a relationship with some real depth.",
			"This is simply astounding!",
			"Wonderful, isn't it!",
			"Get inside his mindset- who is this Timmy?",
			
			"We're thinking of putting in bosses, which will\n be Timmys personal hurdles.  You'll need a +2 tshirt\n to defeat The Spectre of Self-Doubt!",
			"Now here is something nobody has done before- based on your choices,\n Timmy can become good or evil!  What a concept!",
			"Each tooth simulating friction against his gums...",
			"To prove this is not a trick, I want you to tell Timmy that\n you hate him.  Look how sad that makes him!",
			"Not doing too well is he!",
			
			"He does look a little unhappy.",
			"Careful now, his happiness is dropping!",
			"I told them to make him do that!",
			"It's not about winning or losing, it's about being there for Timmy.",
			"You can really see the soul of the boy...",
			
			"And they said video games couldn't be art!"			
		};

		// Lines containing "\n" show as several lines in the bubble, provided ShowText passes the
		// string through unchanged.
		return phrases[Random.Range(0, phrases.Length)];
	}
}
