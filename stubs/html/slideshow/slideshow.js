/* Stand-in for the slideshow files copied with every publication (html\slideshow).
   Empty: the published page neither loads nor calls them. */
