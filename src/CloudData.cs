using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class CloudData{
	//Used for cloud sync - only towers and nanometals synced to decrease amount of information 
	// and avoid distorsion of cloud date while unexpected game deleting.
	
	[SerializeField]
	private float nanometals;
	[SerializeField]
	private bool noAds;
	
	[SerializeField]
	private bool portalTower;
	[SerializeField]
	private bool rocketTower;
	[SerializeField]
	private bool seismicTower; //"SpeedTower"

	public CloudData() {
		noAds=AppState.noAds;
		nanometals=new Wallet(0f, Currency.Nanometal).balance;
		string path = string.Format("{0}/{1}", Application.persistentDataPath, "ImportantDataObf.xml");
		if (System.IO.File.Exists(path))
			{ 	
				WorldStateUnCrack importantData = Serializator.DeXmlObf(path);
				foreach (TowerObf t in importantData.shopTowers){
					switch (t.name)
					{
					case "SeismicTower":
						{
							this.seismicTower = !t.shopItem.locked;
							break;
						}
					case "RocketTower":
						{
							this.rocketTower = !t.shopItem.locked;
							break;
						}
					case "PortalTower":
						{
							this.portalTower = !t.shopItem.locked;
							break;
						}
					}
				}
			}
		
	}
	public float Nanometals  {
		get {
			return this.nanometals;
		}
	}
	public bool NoAds {
		get {
			return this.noAds;
		}
	}
	
	public bool PortalTower {
		get {
			return this.portalTower;
		}
	}
	public bool RocketTower {
		get {
			return this.rocketTower;
		}
	}
	public bool SeismicTower {
		get {
			return this.seismicTower;
		}
		set {
			this.seismicTower=value;
		}
	}
}

[XmlType("BoostButtonSaved")]
public class BoostButtonSaved
{
	// doesn't used. Look BoostButtonSavedObf
	[XmlElement("name")]
	public string name;
	[XmlElement("locked")]
	public bool locked;
	[XmlElement("lockTime")]
	public float lockTime;
	[XmlElement("remainUnlockTime")]
	public float remainUnlockTime;
	[XmlElement("unlockPassed")]
	public float unlockPassed;
	
	public BoostButtonSaved()
	{
		
	}
	
	public BoostButtonSaved(string name, bool locked, float lockTime, float remainUnlockTime=0, float unlockPassed=0)
	{
		this.name = name;
		this.locked = locked;
		this.lockTime = lockTime;
		this.remainUnlockTime = remainUnlockTime;
		this.unlockPassed = unlockPassed;
	}
}

[XmlType("BoostButtonSavedObf")]
public class BoostButtonSavedObf
{
	private string LockedObf;
	private string LockTimeObf;
	private string RemainUnlockTimeObf;
	private string UnlockPassedObf;
	[XmlElement("xml-11475328023")]
	public string rKeyTry;
	private int rk = 0;
	[XmlIgnore]
	public string name;


	public BoostButtonSavedObf()
	{
	}

	public BoostButtonSavedObf(string name, bool locked, float lockTime, float remainUnlockTime=0, float unlockPassed=0)
	{
		this.name = name;
		this.locked = locked;
		this.lockTime = lockTime;
		this.remainUnlockTime = remainUnlockTime;
		this.unlockPassed = unlockPassed;
	}

	[XmlElement("xml3373707")]
	public string nameBase {
		get {
			return System.Convert.ToBase64String (System.Text.Encoding.Default.GetBytes (name));
		}
		set {
			name = System.Text.Encoding.Default.GetString (System.Convert.FromBase64String (value));
		}
	}
	
	[XmlIgnore]
	public bool locked{
		//I didn't find another way to obfuscate bool =(
		get {
			return DeObfBool (LockedObf);
		}
		set {
			LockedObf = ObfBool(value);
		}
	}
	[XmlElement("xml-1097452790")]
	public string lockedObf{
		get {
			return LockedObf;
		}
		set {
			LockedObf= value;
		}
	}

	[XmlIgnore]
	public float lockTime
	{
		get
			{
			return DeobfFloat(LockTimeObf);
			}
		set
			{	
			LockTimeObf=ObfFloat(value);
			}
	}
	[XmlElement("xml1909325464")]
	public string lockTimeObf
	{
		get
		{
			return LockTimeObf;
		}
		set
		{
			LockTimeObf = value;
		}
	}

	[XmlIgnore]
	public float remainUnlockTime {
		get {
			return DeobfFloat(RemainUnlockTimeObf);
		}
		set {
			RemainUnlockTimeObf = ObfFloat(value);
		}
	}
	[XmlElement("xml-682366019")]
	public string remainUnlockTimeObf {
		get {
			return RemainUnlockTimeObf;
		}
		set {
			RemainUnlockTimeObf=value;
		}
	}


	[XmlIgnore]
	public float unlockPassed {
		get { 
			return DeobfFloat(UnlockPassedObf);
		}
		set {
			UnlockPassedObf = ObfFloat(value);
		}
	}
	[XmlElement("xml-1384318764")]
	public string unlockPassedObf {
		get
		{
			return UnlockPassedObf;
		}
		set
		{
			UnlockPassedObf=value;
		}
	}
	
	//obfuscation functions that was also in Serializator class.
	private string ObfBool(bool value) {
		// i get random r obfuscation key+write it in xml. (used "rKeyTry - for xml-1" key - for xml-2)
		// next: bool (+1)--> int (%n)--> "r*r*r" random r*r  --> summ--> encode (ToBase64String) --> encodeDataString write in xml 
		// It's kind of defence from data changing by third people.

		
		// Be carefull if change r - 2 values window in unity will be ok, but reload/mobile version won't, cuz every crack will generate new r.
		if (rk==0)
		{	
			//if "i get random r obfuscation key+write it in xml"
			System.Random r = new System.Random ();
			rk = r.Next (11 , 159);
			float iTry = Mathf.Pow (rk, 3);
			rKeyTry = Convert.ToBase64String(BitConverter.GetBytes (iTry));
		}
		float toCrack = (Convert.ToInt32 (value) + Mathf.Pow (rk, 2) * 2); //0=>  0+r*r*2  ,   1=>  1+r*r*2)
		return Convert.ToBase64String(BitConverter.GetBytes (toCrack));
	}
	
	private bool DeObfBool(string obfVal) {
		if (rKeyTry != null) {
			float vf = BitConverter.ToSingle (Convert.FromBase64String (rKeyTry), 0);
			double rsr = Math.Pow (vf, 1f/3f);
			rk =  Convert.ToInt32(rsr);
		}
		if (obfVal == null) {
			return false;}

		float v = BitConverter.ToSingle (Convert.FromBase64String (obfVal), 0);
			
		bool val2;
		if (v % 2 == 0) {
				val2 = false;
		}
		else {val2 = true;}
		return val2;
	}
	
	private string ObfFloat(float value) {
		// not safe to change float values : kind of "clear hacked values". Maybe need review
		if (rk==0)
		{
			System.Random r=new System.Random();
			rk=r.Next (11 , 159);
			float iTry=Mathf.Pow (rk, 3);
			rKeyTry=Convert.ToBase64String(BitConverter.GetBytes (iTry));
		}
		return Convert.ToBase64String (BitConverter.GetBytes (value * (Mathf.Pow (rk, 2))));
	}
	
	private float DeobfFloat(string obfVal) {
		if (rKeyTry!=null){
			float vf=BitConverter.ToSingle (Convert.FromBase64String (rKeyTry), 0);
			double rsr = Math.Pow (vf, 1f/3f);
			rk=Convert.ToInt32(rsr);
		}
		if (obfVal == null) {
			return 0f;}
		return BitConverter.ToSingle (Convert.FromBase64String (obfVal), 0) / (Mathf.Pow (rk, 2));
	}
}
