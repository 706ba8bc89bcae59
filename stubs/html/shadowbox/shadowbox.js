/* Stand-in for Shadowbox, the media viewer that the published page loads when the project's viewer is ShadowBox.
   Empty: the page itself calls nothing of it (the banner movie would open the viewer; it is a blank placeholder). */
