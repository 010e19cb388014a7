/*
 * Draws a row of chunks, one per match of the current guild war event, cloned from a template.
 * Matches already decided get a result background and icon. The match in progress is enlarged and
 * has no icon, and later matches get the upcoming background. UpdateChunkSizes then spreads the
 * chunks evenly across the screen width minus padding.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildWarTimeline : MonoBehaviour
{
    [SerializeField] private tk2dSlicedSprite chunkTemplate;
    [SerializeField] private tk2dSpriteReference victoryBackground;
    [SerializeField] private tk2dSpriteReference defeatBackground;
    [SerializeField] private tk2dSpriteReference didNotParticapateBackground;
    [SerializeField] private tk2dSpriteReference currentBackground;
    [SerializeField] private tk2dSpriteReference upcomingBackground;

    [SerializeField] private tk2dSpriteReference winIcon;
    [SerializeField] private tk2dSpriteReference loseIcon;
    [SerializeField] private tk2dSpriteReference didNotParticapateIcon;

	[SerializeField] private Padding timelinePadding;

    List<tk2dSlicedSprite> chunks;

    /// <summary>
    /// Vertical scale given to the chunk for the match in progress.
    /// </summary>
    [SerializeField] float currentMatchScale = 1.25f;

    void Start() {
        // The chunk count comes from TotalMatches, while styling reads Matches, so the chunks past
        // Matches.Count are the upcoming ones.
        chunks = new List<tk2dSlicedSprite>(Managers.GuildWar.CurrentEvent.TotalMatches);
        for(int i = 0; i < Managers.GuildWar.CurrentEvent.TotalMatches; i++) {
            GameObject chunk = Instantiate(chunkTemplate.gameObject) as GameObject;
            chunk.transform.parent = transform;
            chunk.transform.position = chunkTemplate.transform.position;
            chunks.Add(chunk.GetComponent<tk2dSlicedSprite>());
            
            tk2dSlicedSprite chunkSprite = chunks[i];            
            tk2dSprite icon = chunks[i].GetComponentInChildren<tk2dSprite>();
            // A match shows its result when it comes before the last entry in Matches, or is the
            // last one with no time remaining. Example: 3 entries with the last still running give
            // indices 0 and 1 a result, 2 current and 3 onward upcoming. Results outside the three
            // cases keep the template sprites with the icon shown.
            if (i < Managers.GuildWar.Matches.Count - 1 || ((i < Managers.GuildWar.Matches.Count) && Managers.GuildWar.Matches[i].TimeRemaining <= 0)) {
                icon.gameObject.SetActive(true);
                switch(Managers.GuildWar.Matches[i].MatchResult) {
                    case ServiceGuildWarMatchData.Result.Missed:
                        didNotParticapateBackground.AssignToSprite(chunkSprite);
                        didNotParticapateIcon.AssignToSprite(icon);
                        break;
                    case ServiceGuildWarMatchData.Result.Winning:
                        victoryBackground.AssignToSprite(chunkSprite);
                        winIcon.AssignToSprite(icon);
                        break;
                    case ServiceGuildWarMatchData.Result.Losing:
                        defeatBackground.AssignToSprite(chunkSprite);
                        loseIcon.AssignToSprite(icon);
                        break;
                }
            } else if(i == Managers.GuildWar.Matches.Count - 1) {
                icon.gameObject.SetActive(false);
                if(Managers.GuildWar.Matches[i].MatchResult == ServiceGuildWarMatchData.Result.Winning) {
                    victoryBackground.AssignToSprite(chunkSprite);
                } else {
                    defeatBackground.AssignToSprite(chunkSprite);
                }
                chunkSprite.scale = new Vector3(1, currentMatchScale, 1);
                chunkSprite.transform.Translate(Vector3.back); // this sets the current match background's Z position a little further back so it effectively on top of the other chunks
            } else {
                icon.gameObject.SetActive(false);
                upcomingBackground.AssignToSprite(chunkSprite);
            }
        }
        // The template is hidden after cloning, so only the clones are shown.
        chunkTemplate.gameObject.SetActive(false);

        UpdateChunkSizes();
    }

    void UpdateChunkSizes() {
		var width = Managers.ScreenMgr.ActiveCamera.ScreenExtents.width - timelinePadding.width;
        // Example: extents width 1024 minus padding 24 gives 1000; 10 chunks are then 100 wide,
        // placed at 0, 100 and so on up to 900, and drawn 97 wide.
        var chunkWidth = width / chunks.Count;
        var chunkCenter = 0f;
        for(int i = 0; i < chunks.Count; i++) {
            chunks[i].transform.localPosition = new Vector3(chunkCenter, chunks[i].transform.localPosition.y, chunks[i].transform.localPosition.z);
            chunks[i].dimensions = new Vector2(chunkWidth - 3, chunks[i].dimensions.y); // small padding to the end of each chunk
            chunkCenter += chunkWidth;
        }

		// This moves the row so the first chunk's position sits half a chunk in from the left
		// screen edge, plus the left padding; with the numbers above, -512 + 50 = -462.
		var centerX = Managers.ScreenMgr.ActiveCamera.ScreenExtents.width / -2 + chunkWidth/2;
		transform.localPosition = new Vector3(centerX + timelinePadding.left, transform.localPosition.y, transform.localPosition.z);
    }
}
