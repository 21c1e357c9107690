/*
 * Shows paged instructions on top of CatalogGUIController, limiting the pages to the span covered
 * by the instruction sets flagged active. ApplyInstructionSets turns each set's pages on or off
 * and derives firstPage, lastPage and currentIndex from that span. It runs when the screen starts
 * sliding in and again when the slide completes. Two flags choose between AR paging with arrows
 * and drag or a static non-AR view, and decide whether a first-run close button appears only once
 * the last page is reached.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstructionsGUIController : CatalogGUIController {
    public enum InstructionType {
        Poster = 0,
        Nexo,
        Welcome,
	}

    public GameObject nonARInstructions;

    public bool useARInstructions = true;
    public bool useFirstRunInstructionsCloseButton;
    public GameObject closeButton;
    public GameObject specialCloseButton;
	
    /// <summary>
    /// start is inclusive and end is exclusive: pages start to end-1 belong to the set, and end may
    /// equal the page count.
    /// </summary>
    [System.Serializable]
    public class InstructionSet {
        public int start;
		public int end;
		public bool active;
		public InstructionType InstructionType;
	}

	public List<InstructionSet> instructionSets;

    public override void TransitionOn() {
        // Calls the bool overload directly with false, so the panel enters from the positive side.
        base.TransitionOn(false);

        currentIndex = 0;
        movingHolder.transform.localPosition = Vector3.zero;

        if (useARInstructions)
            DisplayArrowButtons();
		else
		{	// no arrows
			leftButton.SetActive(false);
			rightButton.SetActive(false);
		}

        // Drag paging follows the AR flag, in the same way as the arrow buttons above.
        gameObject.GetComponent<DragRecognizer>().enabled = useARInstructions;

        nonARInstructions.SetActive(!useARInstructions);
        movingHolder.gameObject.SetActive(useARInstructions);

        // First-run mode hides the normal close button. Without AR the special button shows at
        // once; with AR, GoNext reveals it on reaching lastPage.
        if (useFirstRunInstructionsCloseButton) {
            closeButton.SetActive(false);
            specialCloseButton.SetActive(!useARInstructions);
        } else {
            closeButton.SetActive(true);
            specialCloseButton.SetActive(false);
        }

        ApplyInstructionSets();
    }

    public override void AfterAnimateOn() {
        base.AfterAnimateOn();
        ApplyInstructionSets();
    }

    public override void GoNext() {
		base.GoNext();
	

		if (useFirstRunInstructionsCloseButton) {
			if (currentIndex >= lastPage) {
				specialCloseButton.SetActive(true);
				// Clearing the flag means this reveal happens only once, and later entries use the
				// normal close button.
				useFirstRunInstructionsCloseButton = false;
			}
		}
	}

    public override void TransitionOff() {
        if (MySingleton<MasterController>.instance.currentState == AppState.GuidedActivity) {
            // Guided activity is 'special' so move our stuff to the center
            TransitionOffToUnderneath();
        } else {
            // Hide all pages but the current one
            for (int i = 0; i < allCatalogPages.Length; i++) {
                // Every page except the current one is hidden before the slide out.
                allCatalogPages[i].SetActive (i == currentIndex);
            }

            base.TransitionOff(false);
        }
    }

    /// <summary>
    /// Clears first-run mode, then returns to whatever state was active before instructions.
    /// </summary>
    public void PressedCloseButton() {
        useFirstRunInstructionsCloseButton = false;
		
        MySingleton<MasterController>.instance.ChangeState(MySingleton<MasterController>.instance.previousState);
    }

    /// <summary>
    /// Every set of the given type turns on, duplicates included, and all other sets turn off, with
    /// their pages toggled at once. firstPage and lastPage change only at the next
    /// ApplyInstructionSets.
    /// </summary>
    public void SelectInstructionSet(InstructionType type) {
        for (int i = 0; i < instructionSets.Count; ++i) {
            var set = instructionSets[i];
            if (set.InstructionType == type) {
                SetInstructionActive(set, true);
            }
            else {
                SetInstructionActive(set, false);
            }
        }
    }

    /// <summary>
    /// Only flips flags. Pages and the page range update at the next ApplyInstructionSets, for
    /// example on TransitionOn.
    /// </summary>
    public void EnableInstructionSet(InstructionType type) {
        for (int i = 0; i < instructionSets.Count; ++i) {
            var set = instructionSets[i];
            if (set.InstructionType == type) {
                set.active = true;
            }
        }
    }

    public void DisableInstructionSet(InstructionType type) {
        for (int i = 0; i < instructionSets.Count; ++i) {
            var set = instructionSets[i];
            if (set.InstructionType == type) {
                set.active = false;
            }
        }
    }

    /// <summary>
    /// Example: active sets 0-3 and 6-9 with 3-6 inactive give firstPage 0 and lastPage 8, while
    /// pages 3 to 5 stay hidden. A set with an out-of-range span is logged and left as it is. If no
    /// set is active, start stays int.MaxValue and lastPage becomes -1.
    /// </summary>
    private void ApplyInstructionSets() {
        var start = int.MaxValue;
        var end = 0;

        for (int i = 0; i < instructionSets.Count; ++i) {
            var set = instructionSets[i];
            if (set.start < 0 || set.end > allCatalogPages.Length) {
                Debug.LogError("Instruction set has invalid range");
                continue;
            }

            if (set.active) {
                if (set.start < start) {
                    start = set.start;
                }
                if (set.end > end) {
                    end = set.end;
                }
            }

            // Sets apply in list order, so where ranges overlap, the later set's flag decides each
            // shared page.
            SetInstructionActive(set, set.active);
        }
        currentIndex = start;
        firstPage = start;
        lastPage = end - 1;

        // Shifts the strip left so page start sits at x 0; for example, start 3 moves it by three
        // imageDistance.
        movingHolder.transform.localPosition = new Vector3(-imageDistance * start, 0.0f, 0.0f);
    }

    private void SetInstructionActive(InstructionSet set, bool isActive) {
        set.active = isActive;
        for (int i = set.start; i < set.end; ++i) {
            allCatalogPages[i].SetActive(isActive);
        }
    }
}
