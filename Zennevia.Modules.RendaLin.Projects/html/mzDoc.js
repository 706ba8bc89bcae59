/* The document script of a published banner: Publish puts the document the editor hands it in
   place of the next line, and the banner's id in place of the quoted div name. */
var mzDoc = {};
mzMini.play("mzDiv", mzDoc);
