/*
 * Prices and records oil pipes from a production platform into the player's pipe network using A*
 * Seeker path requests. GetPipePrice starts a chain in which ProcessNextPath asks for a path and
 * OnGotPath handles the result and asks for the next one. The chain first tries each bought pipe's
 * start point, then the main base. The shortest bought-pipe connection is compared with the
 * main-base path, and ReturnPriceForPipe stores the winner as potentialPipe and reports its price.
 * BuildPipe then adds that pipe to the network. OnGameStarted must have set mainBase before the
 * first price request.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public class OilPipeController : SingletonMonoBehaviour<OilPipeController> {

	private UnitController unitController;
	private Building mainBase;
	private Building currentProductionPlatform;
	private List<OilPipe> boughtPipes;
	private List<OilPipe> potentialConnections;
	private OilPipe potentialPipe;
	private int currentBoughtPipeNum;
	private FloatCallback callBack;
	private Seeker seeker;
	private bool isPathToMainBase;

	void Awake() {
		currentProductionPlatform = null;
		seeker = GetComponent<Seeker>();
		boughtPipes = new List<OilPipe>();
		
		SingletonInstantiatingMonoBehaviour<EventManager>.Instance.SubscribeTo(EventManager.Event.GameStarted, OnGameStarted);
    }

    void OnGameStarted() {
        unitController = LocalPlayer.Instance.unitController;
        mainBase = unitController.basePlayer.mainBase;
    }

    public void GetPipePrice(Building building, FloatCallback priceCalculatedCallback) {
        
        // A new building restarts the whole search and keeps this callback. For the same building,
        // the stored result is reported again only if the search has finished. While it is still
        // running, this request does nothing and its callback is never used.
        if(building != currentProductionPlatform) {
            potentialPipe =  null;
            currentProductionPlatform = building;
            callBack = priceCalculatedCallback;
            potentialConnections = new List<OilPipe>();
            currentBoughtPipeNum = 0;
            ProcessNextPath();
        } else if(potentialPipe != null) {
            ReturnPriceForPipe(potentialPipe);
        }

	}

	public void BuildPipe() {
		if(potentialPipe != null) {
            // Each call appends the current potentialPipe, and nothing here clears it, so calling
            // twice adds the same pipe twice.
            boughtPipes.Add(potentialPipe);
		}
        else {
            Debug.LogError("The potential paths for the pipes have not yet finished calculating. IE - the pipe is not yet ready to buy, and the GUI should be preventing this from happening -- Please fix this!");
        }
    }

    void ProcessNextPath() {
        // With two bought pipes the requests go to pipe 0, then pipe 1, then the main base,
        // because the index past the end selects the base.
        if (boughtPipes.Count > 0) {
            isPathToMainBase = false;
            if (currentBoughtPipeNum >= boughtPipes.Count) {
                isPathToMainBase = true;
            }
        } else {
            isPathToMainBase = true;
        }
        
        
        Debug.Log("ProcessNextPath " + isPathToMainBase);
        if (isPathToMainBase) {
            seeker.StartPath(currentProductionPlatform.transform.position, mainBase.transform.position, OnGotPath);
        }
        else {
            seeker.StartPath(currentProductionPlatform.transform.position, boughtPipes[currentBoughtPipeNum].startPosition, OnGotPath);
        }
    }

    private void OnGotPath(Pathfinding.Path _p) {
        ABPath p = _p as ABPath;

        if (p == null || p.error) {
            Debug.LogWarning("OnGetCorrectedPath - error? " + ((p == null) ? "null" : p.errorLog));
            
            // A failed bought-pipe path is skipped by advancing the index. A failed main-base path
            // is requested again, since nothing changes for it.
            if (!isPathToMainBase) {
                currentBoughtPipeNum++;
            }
            ProcessNextPath();
            return;
        }

        OilPipe thisPipe = new OilPipe();
        thisPipe.vectorPath = new List<Vector3>(p.vectorPath);
        thisPipe.length = p.GetTotalLength();
        thisPipe.startPosition = p.startPoint;
        thisPipe.endPosition = p.endPoint;
        

        if (isPathToMainBase) {

            //We are currently doing a path from the platform to the main-base
            //but the player has now added something to the network
            //so for each potential connection, we have to compare with this connection
            //and use the potentialConnection if it is better, or else pick the MB-connection
            if (potentialConnections.Count > 0) {

                OilPipe tempConnection = potentialConnections[0];
                for (int i = 1; i < potentialConnections.Count; ++i) {
                    // The strict comparisons mean ties go to the earlier connection here, and to
                    // the main-base path in the final check.
                    if (potentialConnections[i].length < tempConnection.length) {
                        tempConnection = potentialConnections[i];
                    }
                }

                //compare the potential connections with this connection
                //and pick the shortest
                if (tempConnection.length < thisPipe.length) {
                    ReturnPriceForPipe(tempConnection);

                }
                else {
                    ReturnPriceForPipe(thisPipe);
                }
            }
                //This is the first path that is being calculated
                //it goes from the platform to the mainBase
            else {
                ReturnPriceForPipe(thisPipe);
            }
        }
        else {
            potentialConnections.Add(thisPipe);
            currentBoughtPipeNum++;
            ProcessNextPath();
        }
    }
		
	void ReturnPriceForPipe(OilPipe pipe) {
		// The per-metre part is capped at 1,000,000. For example, a price of 100 per metre over 50
		// m gives 5000, plus the start price.
		float meterPrice = Mathf.Min(1000000f, GameBalance.instance.pipeMeterPrice*pipe.length);
		float price = GameBalance.instance.pipeStartPrice + meterPrice;
        potentialPipe = pipe;
        callBack(price);
	}

	
	/// <summary>
	/// startPosition is where the path began on the platform and is what later searches aim at when
	/// connecting to this pipe.
	/// </summary>
	public class OilPipe {
		public Vector3 startPosition;
		public Vector3 endPosition;
		public float length;
		public List<Vector3> vectorPath;
	}
}
