/*
 * Debug helper that counts passed and failed Assert calls between StartTest and FinnishTest, then
 * logs the totals and reports an error if any assert failed.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	public static Test instance;
	private string testName;
	
	private int startFrame = 0;
	
	/// <summary>
	/// These counts are never reset, so a second test on the same instance adds to earlier counts.
	/// </summary>
	private int passed = 0;
	private int failed = 0;
	
	public void Awake() {
		instance = this;
		startFrame = Time.frameCount;
		Debug.LogWarning ("\t\tThis scene has a test running, this is only for debugging. Not realese! " + startFrame);
	}
	
	public void StartTest(string n){
		testName = n;
	}
	
	public void Assert(bool test){
		if (test) {
			passed++;
		}else{
			failed++;
			Debug.LogError("\t\tAssert failed.");
		}
	}
	
	public void FinnishTest(){
		if(failed>0)
			Debug.LogError("\t\t" + testName + " Failed! passed:"+passed + " failed:"+failed);
		else
			Debug.Log("\t\t" + testName + " Done! passed:"+passed + " failed:"+failed);
	}
}
