/*
 * The credits screen reuses the terms-of-use behaviour unchanged.
 */
using UnityEngine;

public class CreditsGUIController : TermsOfUseGUIController {
}
