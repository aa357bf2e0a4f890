using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENRIREX
{
    public class TSNavigationController : TSBaseViewController
    {
        #region TransitionCommand
        
        class TransitionCommand
        {
            public enum TransitionType { Push, Pop, PopToRoot, PopAndPush, PopToVC, PushNavigation, PopNavigation }
            public TransitionType transitionType;
            /// <summary>
            /// This is null for the pop commands. Push, PopAndPush, PopToVC and PushNavigation
            /// carry their target here.
            /// </summary>
            public TSBaseViewController baseViewController;
            public bool animated = true;
            public bool transitionOutCurrent = true;

            public TransitionCommand() { }

            public TransitionCommand(TransitionType transitionType, TSBaseViewController viewController = null, bool animated = true)
            {
                this.transitionType = transitionType;
                this.baseViewController = viewController;
                this.animated = animated;
            }            
        }

        #endregion

        #region MemberVariables

        /// <summary>
        /// Root viewcontroller of the navigationcontroller
        /// </summary>
        public TSViewController rootViewController;
                
        /// <summary>
        /// Requests made during a transition are held here when queueing is allowed. Otherwise they
        /// are refused with an error.
        /// </summary>
        List<TransitionCommand> transitionQueue = new List<TransitionCommand>();

        /// <summary>
        /// Toggles allowing transitions to queue
        /// </summary>
        public bool allowTransitionQueueing = true;
        
        /// <summary>
        /// Toggles whether navigation is currently blocked
        /// </summary>
        [ReadOnly] public bool IsNavigationBlocked = false;    
        
        protected List<TSBaseViewController> navigationStack = new List<TSBaseViewController>();
        /// <summary>
        /// This holds the raycaster's enabled state from the moment the last transition began. It
        /// stays null until the first transition.
        /// </summary>
        private bool? previousRaycasterState = null;
        
        /// <summary>
        /// The navigation stack
        /// </summary>
        public ReadOnlyCollection<TSBaseViewController> NavigationStack
        {
            get
            {
                // This is a read-only wrapper over the live list, so it reflects later pushes and
                // pops rather than a copy taken at the time.
                return navigationStack.AsReadOnly();
            }
        }
        /// <summary>
        /// Amount of items on the navigation stack
        /// </summary>
        public int NavigationStackCount
        {
            get
            {
                return navigationStack.Count;
            }
        }

        [SerializeField]
        TSGraphicRaycaster graphicRayCaster;
        TSGraphicRaycaster GraphicRayCaster
        {
            get
            {
                if(graphicRayCaster == null)
                {
                    // The result is cached after the first successful lookup. If no raycaster is
                    // found, it is looked up again on each access.
                    graphicRayCaster = Canvas.GetComponent<TSGraphicRaycaster>();
                }
                return graphicRayCaster;
            }
        }

        [SerializeField]        
        Canvas canvas;
        Canvas Canvas
        {
            get
            {
                if(canvas == null)
                {
                    FENRIREXDebug.LogWarning("TSNavigationController::Canvas: canvas is null, attempting to find a canvas object. This is inefficient!");
                    // The first Canvas in the scene is used and cached. With several canvases,
                    // this may not be the one that holds this controller.
                    canvas = GameObject.FindObjectOfType<Canvas>();
                }

                return canvas;
            }
        }

        #endregion

        #region InternalFuncs
        
        /// <summary>
        /// Blocks all input and changes to the stack when switched on
        /// </summary>
        /// <param name="value">whether the transition should start or end</param>
        public override void SetIsInTransition(bool value)
        {
            if(GraphicRayCaster != null)
            {
                if (!value)
                {
                    //Restore state of raycaster after transition
                    if (previousRaycasterState != null)
                    {
                        // The raycaster is restored to the state cached when the transition began.
                        // If nothing was cached, it is enabled. Calls must be paired: a second
                        // true before the matching false caches the already-disabled state, and
                        // the later false then leaves the raycaster off.
                        GraphicRayCaster.enabled = (bool)previousRaycasterState;
                    }
                    else
                    {
                        GraphicRayCaster.enabled = true;
                    }            
                }
                else
                {
                    //Cache state of raycaster prior to transition
                    previousRaycasterState = GraphicRayCaster.enabled;
                    //Disable raycaster during transition
                    GraphicRayCaster.enabled = false;                        
                }                
            }            

            // The base flag is set after the raycaster handling in both directions. IsInTransition
            // therefore changes only after input has already been blocked or restored.
            base.SetIsInTransition(value);
        }

        /// <summary>
        /// The current top viewcontroller on the navigation stack.
        /// 
        /// WARNING: This does not consider the comprehensive layout in full. Use only
        /// for external purposes when you actually need to know what the local navigationcontroller top is. 
        /// It will return the root if all other viewcontrollers are inside navigationcontroller children, 
        /// as those will not be exposed here.
        /// </summary>
        public TSViewController LocalTopViewController
        {
            get
            {
                //Find the topmost viewController to transition out
                TSViewController lastController = null;
                if (navigationStack.Count > 0)
                {
                    // Only direct view controller entries count here. Nested navigation
                    // controllers are skipped, so a stack holding only children falls back to the
                    // root.
                    for (int i = navigationStack.Count - 1; lastController == null && i >= 0; --i)
                    {
                        TSViewController viewController = navigationStack[i] as TSViewController;
                        if (viewController != null)
                        {
                            lastController = viewController;
                        }                            
                    }
                }
                if (lastController == null)
                {
                    lastController = rootViewController;
                }
                return lastController;
            }
        }

        /// <summary>
        /// The current top viewcontroller on the navigation stack
        /// </summary>
        public TSViewController TopViewController
        {
            get
            {
                //Find the topmost viewController to transition out
                TSViewController lastController = null;
                if (navigationStack.Count > 0)
                {
                    for (int i = navigationStack.Count - 1; lastController == null && i >= 0; --i)
                    {
                        TSViewController viewController = navigationStack[i] as TSViewController;
                        if (viewController != null)
                        {
                            lastController = viewController;
                        }
                        else
                        {
                            // A nested navigation controller is resolved to its own top,
                            // recursively. The deepest visible screen is therefore found, or the
                            // nested root when the nested stack is empty.
                            TSNavigationController navController = navigationStack[i] as TSNavigationController;
                            if (navController != null)
                            {
                                lastController = navController.TopViewController;
                            }
                        }
                    }
                }
                // At the outermost level the root is not kept on the stack, so an empty stack
                // resolves to the root. This can still be null.
                if (lastController == null)
                {
                    lastController = rootViewController;
                }
                return lastController;
            }
        }
        public virtual void Awake()
        {
            if (rootViewController != null)
            {
                // This only links the root back to this controller. A root is never placed on the
                // stack by Awake.
                rootViewController.NavigationController = this;
            }
        }
        /// <summary>
        /// Updates the topmost viewcontroller that operates on this navigationcontroller
        /// </summary>
		public virtual void Update()
        {
            // Only the deepest topmost screen receives input each frame. Screens beneath it, and
            // those in parent controllers, get none.
            TSViewController currentViewController = TopViewController;
            if (currentViewController != null)
            {
                currentViewController.HandleInput();
            }
        }

        /// <summary>
        /// Blocks input and pushes a viewcontroller to become the main one of the navigationcontroller
        /// The accepting navigation controller can optionally transition out the current maintained controller, transitioning this one
        /// to its rootViewController.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="newNavigationController">The controller to push</param>
        /// <param name="transitionOutCurrent">True to transition out the current controller</param>
        /// <returns>The coroutine started in this method, null if it was not started</returns>
        public Coroutine PushNavigationController(TSNavigationController newNavigationController, bool transitionOutCurrent, bool animated = true)
        {
            if (IsNavigationBlocked)
            {
                FENRIREXDebug.LogError("Navigation is blocked, cannot start transition");
                return null;
            }

            //Queue up popping instruction
            if (IsInTransition)
            {
                // With queueing off, a request made during a transition is discarded. It is not
                // retried later.
                if (allowTransitionQueueing)
                {
                    transitionQueue.Add(new TransitionCommand(TransitionCommand.TransitionType.PushNavigation, newNavigationController, animated) { transitionOutCurrent = transitionOutCurrent });
                    FENRIREXDebug.Log("Adding " + transitionQueue[transitionQueue.Count-1].transitionType + " to queue", false);
                }
                else
                {
                    FENRIREXDebug.LogError("Cannot start transition during another transition!");
                }
                return null;
            }

            if (newNavigationController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to push null navigationController!");
                return null;
            }

            // The cast only selects which Contains overload is called. Identity is what is
            // compared.
            if (navigationStack.Contains(newNavigationController as TSBaseViewController))
            {
                FENRIREXDebug.LogWarning("Pushed navigationcontroller is already on the stack!");
                return null;
            }

            if (newNavigationController.NavigationController != null &&
                newNavigationController.NavigationController != this)
            {
                FENRIREXDebug.LogWarning("Pushed navigationcontroller is already on a different navigationStack!");
                return null;
            }
                     
            // The flag is set before the coroutine starts, so any request made before the first
            // frame of the routine is queued.
            SetIsInTransition(true);
            return StartCoroutine(PushNavigationControllerRoutine(newNavigationController, transitionOutCurrent, animated));
        }
        /// <summary>
        /// Blocks input and transitions out the current top viewcontroller to then 
        /// transition in the provided navigationcontroller.
        /// Once transitions are completed it unblocks the navigationcontroller.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="newViewcontroller">The navigationcontroller to transition to</param>
        /// <param name="transitionOutCurrent">Wether to transition the current viewcontroller out</param>
        /// <param name="animated">True for tweening transitions and possibly blocking the navigationcontroller for dramatic effect 
        /// if commander is set to do so. False for instant hijacking of navigationcontroller.</param>
        /// <returns></returns>
        private IEnumerator PushNavigationControllerRoutine(TSNavigationController newNavigationController, bool transitionOutCurrent, bool animated)
        {
            // These checks repeat the public method's checks because a queued command is validated
            // again only when it is dequeued. Every early exit must clear the transition flag and
            // advance the queue, or the controller would stay locked with its queue stuck.
            if (newNavigationController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to push null navigationController!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            if (navigationStack.Contains(newNavigationController as TSBaseViewController))
            {
                FENRIREXDebug.LogWarning("Pushed navigationController is already on the stack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            if (newNavigationController.NavigationController != null &&
                newNavigationController.NavigationController != this)
            {
                FENRIREXDebug.LogWarning("Attempting to push a navigationController that is already on a different navigationStack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            // A pushed navigation controller is shown through its root. Without a root, nothing
            // could transition in.
            if(newNavigationController.rootViewController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to push a navigationController that has no RootViewController!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }
			
			//Find the topmost viewController to transition out
			TSViewController lastController = TopViewController;
			
			//Transition out viewcontroller
			if (lastController != null && transitionOutCurrent)
			{
				// transitionOutCurrent false leaves the current screen active and visible
				// underneath the pushed controller.
				lastController.ViewWillDisappear(animated);
				
				if (animated)
				{
					// With animated true, the routine waits for the transition coroutine. With
					// false, it starts the transition and carries on in the same frame without
					// waiting for it.
					yield return lastController.StartTransitionOut(animated);
				}
				else
				{
					lastController.StartTransitionOut(animated);
				}
				
				lastController.ViewDidDisappear(animated);				
				// Deactivating the old screen happens after its disappear callback but before
				// OnViewDisabled.
				lastController.gameObject.SetActive(false);
                lastController.OnViewDisabled();
            }

            //Hijack viewcontroller stack and set up information
            navigationStack.Add(newNavigationController);
            newNavigationController.NavigationController = this;            
            // Both the child and its root are put in transition, so requests made to the child
            // during the animation are queued on the child.
            newNavigationController.SetIsInTransition(true);
			newNavigationController.rootViewController.SetIsInTransition(true);

            // A pushed child keeps its root as the first entry of its own stack. PopToRoot and
            // PopAndPush rely on this when they treat a child with one entry as holding only its
            // root.
            newNavigationController.navigationStack.Add(newNavigationController.rootViewController);
			newNavigationController.rootViewController.NavigationController = newNavigationController;

			//Set up information for new
			newNavigationController.rootViewController.ViewWillAppear(animated);
			
			if (animated)
			{
				yield return newNavigationController.rootViewController.StartTransitionIn(animated);
			}
			else
			{
				newNavigationController.rootViewController.StartTransitionIn(animated);
			}
            
            newNavigationController.rootViewController.SetIsInTransition(false);
            newNavigationController.SetIsInTransition(false);
            newNavigationController.HandleNextQueueItem();

            //Finish transition after hijacking to avoid other transitions happening inbetween causing issues
            SetIsInTransition(false);
            newNavigationController.rootViewController.SetDefaultSelected();
            newNavigationController.rootViewController.ViewDidAppear(animated);            
            HandleNextQueueItem();            
        }

        /// <summary>
        /// Blocks input and transitions out the current top viewcontroller to then 
        /// transition in the provided viewcontroller.
        /// Once transitions are completed it unblocks the viewcontroller.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="newViewcontroller">The viewcontroller to transition to</param>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns>The coroutine started in this method, null if it was not started</returns>
        public Coroutine PushViewController(TSViewController newViewcontroller, bool animated = true)
        {
            if (IsNavigationBlocked)
            {
                FENRIREXDebug.LogError("Navigation is blocked, cannot start transition");
                return null;
            }
            if (IsInTransition)
            {
                if (allowTransitionQueueing)
                {
                    transitionQueue.Add(new TransitionCommand(TransitionCommand.TransitionType.Push, newViewcontroller, animated));
                    FENRIREXDebug.Log("Adding " + transitionQueue[transitionQueue.Count-1].transitionType + " to queue", false);
                    return null;
                }
                FENRIREXDebug.LogError("Cannot start transition during another transition!");
                return null;
            }
            SetIsInTransition(true);
            return StartCoroutine(PushViewControllerRoutine(newViewcontroller, animated));
        }
        /// <summary>
        /// Blocks input and transitions out the current top viewcontroller to then 
        /// transition in the provided viewcontroller.
        /// Once transitions are completed it unblocks the viewcontroller.
        /// </summary>
        /// <param name="newViewcontroller">The viewcontroller to transition to</param>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns></returns>
        private IEnumerator PushViewControllerRoutine(TSViewController newViewcontroller, bool animated)
        {
            if (newViewcontroller == null)
            {
                FENRIREXDebug.LogWarning("Attempting to push null viewController!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            if (navigationStack.Contains(newViewcontroller as TSBaseViewController))
            {
                FENRIREXDebug.LogWarning("Pushed viewController is already on the stack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            if (newViewcontroller.NavigationController != null &&
                newViewcontroller.NavigationController != this)
            {
                FENRIREXDebug.LogWarning("Attempting to push a viewController that is already on a different navigationStack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            //Find the topmost viewController to transition out
            TSViewController lastController = TopViewController;

            //Transition out viewcontroller
            if (lastController != null)
            {
                lastController.ViewWillDisappear(animated);

                if (animated)
                {
                    yield return lastController.StartTransitionOut(animated);
                }
                else
                {
                    lastController.StartTransitionOut(animated);
                }

                lastController.ViewDidDisappear(animated);
                lastController.gameObject.SetActive(false);
                lastController.OnViewDisabled();
            }

            //Hijack viewcontroller stack and set up information
            navigationStack.Add(newViewcontroller);
            newViewcontroller.NavigationController = this;

            //Set up information for new
            newViewcontroller.ViewWillAppear(animated);
            
            if (animated)
            {
                yield return newViewcontroller.StartTransitionIn(animated);
            }
            else
            {
                newViewcontroller.StartTransitionIn(animated);
            }

            //Finish transition after hijacking to avoid other transitions occuring inbetween and causing issues
            SetIsInTransition(false);
            newViewcontroller.SetDefaultSelected();
            newViewcontroller.ViewDidAppear(animated);

            HandleNextQueueItem();
        }

        /// <summary>
        /// Blocks input and transitions out the current enabled navigationcontroller 
        /// to then transition in the appropriate viewcontroller on the outer navigationcontroller, unblocking input in the process
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns>The coroutine started in this method, null if it was not started</returns>
        public Coroutine PopNavigationController(bool animated = true)
        {
            if (IsNavigationBlocked)
            {
                FENRIREXDebug.LogError("Navigation is blocked, cannot start transition");
                return null;
            }

            //Queue up popping instruction
            if (IsInTransition)
            {
                if (allowTransitionQueueing)
                {
                    transitionQueue.Add(new TransitionCommand(TransitionCommand.TransitionType.PopNavigation, null, animated));
                    FENRIREXDebug.Log("Adding " + transitionQueue[transitionQueue.Count-1].transitionType + " to queue", false);
                    return null;
                }
                FENRIREXDebug.LogError("Cannot start transition during another transition!");
                return null;
            }

            if(NavigationController != null)
            {
                // The parent is locked too, because this routine changes the parent's stack and
                // then transitions in one of the parent's screens.
                NavigationController.SetIsInTransition(true);
            }
            SetIsInTransition(true);
            return StartCoroutine(PopNavigationControllerRoutine(animated));
        }
        /// <summary>
        /// Blocks input and transitions out the current enabled navigationcontroller 
        /// to then transition in the appropriate viewcontroller on the outer navigationcontroller, unblocking input in the process.
        /// </summary>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns></returns>
        private IEnumerator PopNavigationControllerRoutine(bool animated)
        {
            // The outermost navigation controller has no parent, so there is nothing to reveal
            // beneath it. The pop is refused.
            if (NavigationController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to pop the root navigation controller!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            yield return StartCoroutine(TransitionOutNavigationControllerRoutine(this, animated));

            //Hijack viewcontroller stack and pop all remaining items
            PopAllFromStack();
            navigationStack.Clear();
            
            //Pop navigationcontroller from controller stack
            NavigationController.navigationStack.Remove(this);

            //Transition in the navigationcontroller beneath this one, or if the top one inside this one should be shown
            TSViewController nextController = NavigationController.TopViewController;
            nextController.ViewWillAppear(animated);
            
            if (animated)
            {
                yield return nextController.StartTransitionIn(animated);
            }
            else
            {
                nextController.StartTransitionIn(animated);
            }
            
            SetIsInTransition(false);
            // The parent is unlocked and its queue advanced while NavigationController still
            // points to it. The reference is cleared only afterwards.
            NavigationController.SetIsInTransition(false);
            NavigationController.HandleNextQueueItem();
            
            //Detach this from the controller stack
            NavigationController = null;
            nextController.SetDefaultSelected();
            nextController.ViewDidAppear(animated);
        }

        /// <summary>
        /// Blocks input and transitions out the current top viewcontroller to then
        /// pop the last viewcontroller off the stack and transition in the remaining top one.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns>The coroutine started in this method, null if it was not started</returns>
        public Coroutine PopViewController(bool animated = true)
		{
            if (IsNavigationBlocked)
            {
                FENRIREXDebug.LogError("Navigation is blocked, cannot start transition");
                return null;
            }

            //Queue up popping instruction
            if(IsInTransition)
            {
                if (allowTransitionQueueing)
                {
                    transitionQueue.Add(new TransitionCommand(TransitionCommand.TransitionType.Pop, null, animated));
                    FENRIREXDebug.Log("Adding " + transitionQueue[transitionQueue.Count-1].transitionType + " to queue", false);
                    return null;
                }
                FENRIREXDebug.LogError("Cannot start transition during another transition!");
                return null;
            }

            SetIsInTransition(true);
			return StartCoroutine(PopViewControllerRoutine(animated));
		}
        /// <summary>
        /// Blocks input and transitions out the current top viewcontroller to then
        /// pop the last viewcontroller off the stack and transition in the remaining top one.
        /// </summary>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns></returns>
        private IEnumerator PopViewControllerRoutine(bool animated)
        {   
            // A child controller with an empty stack can still pop, because that removes it from
            // its parent.
            if (navigationStack.Count == 0 && NavigationController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to pop viewController with nothing on the stack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }
            // For example, a single entry on a controller without a root would leave nothing to
            // show after the pop.
            if(navigationStack.Count == 1 && rootViewController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to pop viewController but no follow-up controller available!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            //Grab the top controller
            TSViewController lastController = TopViewController;
            // The popped screen is detached before its exit animation, so it no longer counts as
            // belonging to this stack.
            lastController.NavigationController = null;
			//Transition out
			lastController.ViewWillDisappear(animated);
			
			if (animated)
			{
                yield return lastController.StartTransitionOut(animated);
			}
			else
			{
                lastController.StartTransitionOut(animated);
			}
			
			lastController.ViewDidDisappear(animated);            
			lastController.gameObject.SetActive(false);
            lastController.OnViewDisabled();

            //Hijack viewcontroller stack and pop the last controller off
            navigationStack.Remove(lastController);

            //Grab the next controller (Top viewcontroller or rootviewcontroller)
            TSViewController nextController;
            // When the last entry of a child controller is popped, the child itself leaves its
            // parent and the parent's top is shown. For example, a child stack of [R] pops R, and
            // the parent's previous top appears.
            if(NavigationController != null && navigationStack.Count == 0)
            {
                //Pop navigationcontroller from controller stack
                NavigationController.navigationStack.Remove(this);

                //Transition in the navigationcontroller beneath this one, or if the top one inside this one should be shown
                nextController = NavigationController.TopViewController;
                nextController.ViewWillAppear(animated);

                if (animated)
                {
                    yield return nextController.StartTransitionIn(animated);
                }
                else
                {
                    nextController.StartTransitionIn(animated);
                }

                NavigationController = null;
            }
            else
            {
                //Transition in the remaining controller on this navigationcontroller
                nextController = rootViewController;
                if (navigationStack.Count > 0)
                {
                    // If anything remains, the new top is resolved through nested navigation
                    // controllers. For example, [A, B] becomes [A], and A appears.
                    nextController = TopViewController;
                }
                nextController.ViewWillAppear(animated);

                if (animated)
                {
                    yield return nextController.StartTransitionIn(animated);
                }
                else
                {
                    nextController.StartTransitionIn(animated);
                }
            }

			SetIsInTransition(false);
            nextController.SetDefaultSelected();
            nextController.ViewDidAppear(animated);

            HandleNextQueueItem();
		}

        /// <summary>
        /// Blocks input and transitions out the current top viewcontroller to then pop all off the stack and transition in the rootviewcontroller, 
        /// unblocking input in the process.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns>The coroutine started in this method, null if it was not started</returns>
        public Coroutine PopToRootViewController(bool animated = true)
        {
            if (IsNavigationBlocked)
            {
                FENRIREXDebug.LogError("Navigation is blocked, cannot start transition");
                return null;
            }

            //Queue up popping instruction
            if (IsInTransition)
            {
                if (allowTransitionQueueing)
                {
                    transitionQueue.Add(new TransitionCommand(TransitionCommand.TransitionType.PopToRoot, null, animated));
                    FENRIREXDebug.Log("Adding " + transitionQueue[transitionQueue.Count-1].transitionType + " to queue", false);
                    return null;
                }
                FENRIREXDebug.LogError("Cannot start transition during another transition!");
                return null;
            }

            SetIsInTransition(true);
            return StartCoroutine(PopToRootViewControllerRoutine(animated));
        }
        /// <summary>
        /// Every navigation controller nested under the owner transitions out together with the
        /// owner. The owner is added last.
        /// </summary>
        public IEnumerator TransitionOutNavigationControllerRoutine(TSNavigationController owner, bool animated)
		{
            List<TSNavigationController> controllersToTransitionOut = GetAllNavigationControllersInside(owner);
            controllersToTransitionOut.Add(owner);
            //Transition out all controllers inside navigationcontrollers recursively
            List<Coroutine> transitionOutRoutines = new List<Coroutine>(controllersToTransitionOut.Count);

            //We start all recursive transitions in the same frame to avoid issues with GraphicRaycaster
            //When transitioning multiple viewcontrollers we need to disable the GraphicRayCaster to stop it getting raycasts that should be blocked
            // but we need to wait at least one frame so the previously active viewcontrollers are disabled by the raycaster on moused over
            // if we start them all in the same frame then no transition will be marked as complete due to being interrupted
            for (int i = 0; i < controllersToTransitionOut.Count; ++i)
            {
                TSNavigationController controller = controllersToTransitionOut[i];
                controller.LocalTopViewController.ViewWillDisappear(animated);
                if (animated)
                {
                    // All transitions are started before any is awaited, so they run in parallel.
                    // Waiting on them one after another takes as long as the longest one, not the
                    // sum.
                    transitionOutRoutines.Add(controller.LocalTopViewController.StartTransitionOut(animated));
                    
                }
                else
                {
                    // Without animation, the transitions are started and this routine does not
                    // wait for them.
                    controller.LocalTopViewController.StartTransitionOut(animated);
                }				
            }
            if (animated)
            {
                for(int i = 0; i < transitionOutRoutines.Count; ++i)
                {
                    yield return transitionOutRoutines[i];              
                }
            }

            for (int i = 0; i < controllersToTransitionOut.Count; ++i)
            {
                TSNavigationController controller = controllersToTransitionOut[i];
                // The disappear callbacks run only after every transition has finished, so no
                // screen is disabled while another is still animating.
                controller.LocalTopViewController.ViewDidDisappear(animated);
                controller.LocalTopViewController.gameObject.SetActive(false);
                controller.LocalTopViewController.OnViewDisabled();
                
                //If the navigation controller is not the one that started the transition we should pop it all from the stack
                if (controller != owner)
                {
                    controller.NavigationController = null;
                    controller.navigationStack.Clear();
                }                
            }
		}
        public List<TSNavigationController> GetAllNavigationControllersInside (TSNavigationController navigationController)
        {
            List<TSNavigationController> controllers = new List<TSNavigationController>();
            controllers = GetAllNavigationControllersRecursive(navigationController, controllers);
            return controllers;
        }
        /// <summary>
        /// This is depth-first from the top of each stack. Only navigation controllers are
        /// collected, not plain view controllers. The same list is appended to and returned.
        /// </summary>
        public List<TSNavigationController> GetAllNavigationControllersRecursive(TSNavigationController owner, List<TSNavigationController> navigationControllers)
        {
            //Collect all navigationcontrollers on the stack recursively
            for (int i = owner.navigationStack.Count - 1; i >= 0; --i)
            {
                TSNavigationController navController = owner.navigationStack[i] as TSNavigationController;
                if (navController != null)
                {                    
                    navigationControllers.Add(navController);
                    // The recursive call uses navController as the owner, so each level reads its
                    // own stack.
                    navController.GetAllNavigationControllersRecursive(navController, navigationControllers);
                }
            }
            return navigationControllers;
        }
        /// <summary>
        /// Blocks input and transitions out the current topviewcontroller to then pop all off the stack and transition in the rootviewcontroller, 
        /// unblocking input in the process.
        /// </summary>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns></returns>
        private IEnumerator PopToRootViewControllerRoutine(bool animated)
        {
            // For a child controller, a single entry is its own root, so there is nothing above it
            // to pop.
            if ((navigationStack.Count == 0 || (NavigationController != null && navigationStack.Count == 1)))
            {
                FENRIREXDebug.LogWarning("Attempting to pop to rootViewController with nothing on the stack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            if (rootViewController == null)
            {
                FENRIREXDebug.LogWarning("Attempting to pop to rootViewController but no rootViewController available!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            yield return StartCoroutine(TransitionOutNavigationControllerRoutine(this, animated));

            //Hijack viewcontroller stack and pop all remaining items
            //Except the rootViewController if this is a child of a navigationcontroller
            navigationStack.Clear();
            if (NavigationController != null)
            {
                navigationStack.Add(rootViewController);
            }            

            //Transition in the rootviewcontroller
            TSViewController rootController = rootViewController;
            rootController.ViewWillAppear(animated);
            if (animated)
			{
                yield return rootController.StartTransitionIn(animated);
			}
			else
			{
                rootController.StartTransitionIn(animated);
			}
			
			//Finish transition after hijacking
			SetIsInTransition(false);
            rootController.SetDefaultSelected();
            rootController.ViewDidAppear(animated);               
            HandleNextQueueItem();            
		}

        /// <summary>
        /// Blocks input and transitions out the current top viewcontroller to then 
        /// pop off the stack and transition in the provided viewcontroller.
        /// Once transitions are completed it unblocks the viewcontroller.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="newViewcontroller">The viewcontroller to pop and transition to</param>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns>The coroutine started in this method, null if it was not started</returns>
        public Coroutine PopAndPushViewController(TSViewController newViewcontroller, bool animated = true)
		{
            if (IsNavigationBlocked)
            {
                FENRIREXDebug.LogError("Navigation is blocked, cannot start transition");
                return null;
            }

            //Queue up popping instruction
            if (IsInTransition)
            {
                if (allowTransitionQueueing)
                {
                    transitionQueue.Add(new TransitionCommand(TransitionCommand.TransitionType.PopAndPush, newViewcontroller, animated));
                    FENRIREXDebug.Log("Adding " + transitionQueue[transitionQueue.Count-1].transitionType + " to queue", false);
                    return null;
                }
                FENRIREXDebug.LogError("Cannot start transition during another transition!");
                return null;
            }

            SetIsInTransition(true);
			return StartCoroutine(PopAndPushViewControllerRoutine(newViewcontroller, animated));
		}
        /// <summary>
        /// Blocks input and transitions out the top enabled viewcontroller to then 
        /// pop off the stack and transition in the provided viewcontroller.
        /// Once transitions are completed it unblocks the viewcontroller.
        /// </summary>
        /// <param name="newViewcontroller">The viewcontroller to pop and transition to</param>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns></returns>
        private IEnumerator PopAndPushViewControllerRoutine(TSViewController newViewcontroller, bool animated = true)
        {
            if (navigationStack.Count == 0 || (NavigationController != null && navigationStack.Count == 1))
            {
                FENRIREXDebug.LogWarning("Attempting to pop and push viewController with nothing on the stack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            // Pushing the screen that is already on top is allowed, because that screen is popped
            // first and then added back.
            if (navigationStack.Contains(newViewcontroller) && navigationStack[navigationStack.Count-1] != newViewcontroller)
            {
                FENRIREXDebug.LogWarning("Attempting to push a viewController that is already on the stack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            if (newViewcontroller != null &&
                newViewcontroller.NavigationController != null &&
                newViewcontroller.NavigationController != this)
            {
                FENRIREXDebug.LogWarning("Attempting to push a viewController that is already on a different navigationStack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }


            // The null check comes after the checks that already tolerate null, so a null request
            // fails here with its own message.
            if (newViewcontroller == null)
			{
				FENRIREXDebug.LogWarning("Attempting to pop and push viewController but no follow-up controller available!");
				SetIsInTransition(false);
				HandleNextQueueItem();
                yield break;
			}

			//Grab the top controller
			TSViewController lastController = TopViewController;
            // This is resolved through nested navigation controllers, so the screen transitioned
            // out may belong to a child. Only a direct entry of this stack is removed below.
            lastController.NavigationController = null;
            
			//Transition out
			lastController.ViewWillDisappear(animated);

            if (animated)
			{
                yield return lastController.StartTransitionOut(animated);
			}
			else
			{
                lastController.StartTransitionOut(animated);
			}
			
			lastController.ViewDidDisappear(animated);			
			lastController.gameObject.SetActive(false);
            lastController.OnViewDisabled();

            //Hijack viewcontroller stack and pop the last controller off
            navigationStack.Remove(lastController);           
            // After the Add, the stack is never empty, so the new screen, which is a view
            // controller, is what TopViewController returns.
            navigationStack.Add(newViewcontroller);
            TSViewController nextController = newViewcontroller;
            nextController.NavigationController = this;

            if (navigationStack.Count > 0)
			{
				nextController = TopViewController;
			}

            //Transition in the appropriate controller on this navigationcontroller
            nextController.ViewWillAppear(animated);

            if (animated)
			{
                yield return nextController.StartTransitionIn(animated);
			}
			else
			{
                nextController.StartTransitionIn(animated);
			}

			//Finish transition after hijacking
			SetIsInTransition(false);
            nextController.SetDefaultSelected();
            nextController.ViewDidAppear(animated);
            HandleNextQueueItem();
        }
        
        /// <summary>
        /// Blocks input and transitions out the top viewcontroller to then 
        /// pop all remaining viewcontroller off the stack until the provided viewcontroller is at the top. Then transitions in the provided one.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="viewController">The viewcontroller to pop to, transitioning it in</param>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns>The coroutine started in this method, null if it was not started</returns>
        public Coroutine PopToViewController(TSViewController viewController, bool animated = true)
        {
            if (IsNavigationBlocked)
            {
                FENRIREXDebug.LogError("Navigation is blocked, cannot start transition");
                return null;
            }

            //Queue up popping instruction
            if (IsInTransition)
            {
                if (allowTransitionQueueing)
                {
                    transitionQueue.Add(new TransitionCommand(TransitionCommand.TransitionType.PopToVC, viewController, animated));
                    FENRIREXDebug.Log("Adding " + transitionQueue[transitionQueue.Count-1].transitionType + " to queue", false);
                    return null;
                }
                FENRIREXDebug.LogError("Cannot start transition during another transition!");
                return null;
            }

                        
            SetIsInTransition(true);
            return StartCoroutine(PopToViewControllerRoutine(viewController, animated));
        }
        /// <summary>
        /// Walks from the top down, detaching every entry and recursively emptying nested
        /// navigation controllers before removing each one.
        /// </summary>
        private void PopAllFromStack()
        {
            //Hijack viewcontroller stack and pop all remaining items
            for (int i = navigationStack.Count - 1; i >= 0; --i)
            {
                //Detach from navigationController button selection setup
                navigationStack[i].NavigationController = null;

                TSNavigationController navController = navigationStack[i] as TSNavigationController;
                //Remove childnavigationcontrollers
                if (navController != null)
                {
                    navController.PopAllFromStack();
                }

                //Remove element
                navigationStack.RemoveAt(i);
            }
        }        
        /// <summary>
        /// Blocks input and transitions out the top viewcontroller to then 
        /// pop all remaining viewcontroller off the stack TO the provided viewcontroller, transitioning it in.
        /// Once transitions are completed it unblocks the viewcontroller.
        /// 
        /// This controller is then set in transition and inside a queue if another one is transitioning.
        /// </summary>
        /// <param name="viewController">The viewcontroller to transition to</param>
        /// <param name="animated">True for tweening transitions and possibly blocking the chain for dramatic effect if commander is set to do so. False for instant hijacking of chain.</param>
        /// <returns></returns>
        private IEnumerator PopToViewControllerRoutine(TSViewController viewController, bool animated = true)
        {
            //The provided viewcontroller must be on the stack
            if (!navigationStack.Contains(viewController))
            {
                FENRIREXDebug.LogWarning("Attempting to pop to view controller but this view controller is not found on the stack!");
                SetIsInTransition(false);
                HandleNextQueueItem();
                yield break;
            }

            //Grab the top controller
            TSViewController lastController = TopViewController;

            //Transition out
            lastController.ViewWillDisappear(animated);
            
            if (animated)
			{
                yield return lastController.StartTransitionOut(animated);
			}
			else
			{
                lastController.StartTransitionOut(animated);
			}
			
			lastController.ViewDidDisappear(animated);
            lastController.gameObject.SetActive(false);
            lastController.OnViewDisabled();

            //Hijack viewcontroller stack and pop all items
            //over this one
            for (int i = navigationStack.Count - 1; i >= 0; --i)
            {
                //Exit for loop when topmost element is equal to the provided viewcontroller
                //Leaving us at the right place on the stack
                if (navigationStack[i] == viewController)
                {
                    break;
                }

                //Detach from navigationController button selection setup
                navigationStack[i].NavigationController = null;

                TSNavigationController navController = navigationStack[i] as TSNavigationController;
                // A nested navigation controller being removed has its whole subtree emptied, so
                // none of its screens keep a link to a stack.
                if (navController != null)
                {
                    navController.PopAllFromStack();
                }

                //Remove element
                navigationStack.RemoveAt(i);
            }
                        
            //Transition in new top viewcontroller
            viewController.ViewWillAppear(animated);
            
            if (animated)
			{
                yield return viewController.StartTransitionIn(animated);
			}
			else
			{
                viewController.StartTransitionIn(animated);
			}

			//Finish transition after hijacking
			SetIsInTransition(false);
            viewController.SetDefaultSelected();
            viewController.ViewDidAppear(animated);

            HandleNextQueueItem();
		}
        #endregion

        #region Queue Handling
        /// <summary>
        /// Looks at the first element of the queue and performs the associated transition command
        /// </summary>
        private void HandleNextQueueItem()
        {
            // Returning here while a transition runs is what serialises the queue. The running
            // routine calls this again once it has cleared its own transition flag.
            if (IsInTransition == true)
                return;

            if (transitionQueue.Count == 0)
                return;
            
            // Commands run strictly first in, first out. Each finished transition dispatches at
            // most one command. That command goes back through the public method, so the blocked
            // and in-transition checks apply again, and a failed check returns without dispatching
            // the next one.
            TransitionCommand transition = transitionQueue[0];
            transitionQueue.RemoveAt(0);
            TransitionCommand.TransitionType transitionType = transition.transitionType;
            switch (transitionType)
            {
                default:
                    break;
                // A Push command holds a TSBaseViewController. It is matched against the view
                // controller type first, then the navigation controller type. If it is neither, or
                // it is null, the command is dropped.
                case TransitionCommand.TransitionType.Push:
                    TSViewController viewController = transition.baseViewController as TSViewController;
                    if(viewController != null)
                    {
                        PushViewController(viewController, transition.animated);
                        return;
                    }
                    TSNavigationController navController = transition.baseViewController as TSNavigationController;
                    if(navController != null)
                    {
                        // The arguments here are passed in this order: the command's animated flag
                        // as transitionOutCurrent, then true for animated.
                        PushNavigationController(navController, transition.animated, true);
                        return;
                    }
                 
                    break;
                case TransitionCommand.TransitionType.Pop:
                    PopViewController(transition.animated);
                    return;
                case TransitionCommand.TransitionType.PopToRoot:
                    PopToRootViewController(transition.animated);
                    return;
                case TransitionCommand.TransitionType.PopAndPush:
                    PopAndPushViewController(transition.baseViewController as TSViewController, transition.animated);
                    return;
                case TransitionCommand.TransitionType.PopToVC:
                    PopToViewController(transition.baseViewController as TSViewController, transition.animated);
                    return;
                case TransitionCommand.TransitionType.PushNavigation:
                    // A null or wrongly typed controller reaches PushNavigationController as null.
                    // There it is rejected with a warning and the queue is not advanced.
                    PushNavigationController(transition.baseViewController as TSNavigationController, transition.transitionOutCurrent, transition.animated);
                    return;
                case TransitionCommand.TransitionType.PopNavigation:
                    PopNavigationController(transition.animated);
                    return;
            }
        }
        #endregion
    }
}
