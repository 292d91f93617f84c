/*
 * Tests how teams grow and trade members. A pedestrian that touches a leader, or one of its
 * members, joins that leader. It is moved under the leader's childsStore, tagged "Enemy" when it
 * joins a rival, and counted in takeCount and its label. Where members of two teams meet, the
 * larger team wins. A lone leader is absorbed only by a bigger team. Each test sets up the arena,
 * spawns leaders and pedestrians, runs frames, then checks lead_Transform, parent and counts.
 */
using UnityEngine;
using Xunit;

public class RecruitTests : GameTest
{
    [Fact]
    public void APedestrianJoinsTheLeaderOrTheMemberThatTouchesIt()
    {
        Arena();
        EnemyAI_Control rival = Rival(0, 220);
        Pedestrian_Control first = Walker(rival.transform.position);
        Frames(2);
        Assert.Same(rival.transform, first.lead_Transform);
        Assert.Same(rival.childsStore, first.transform.parent);
        Assert.Equal("Enemy", first.tag);
        // The count includes the leader, so one recruit gives 1 + 1 = 2.
        Assert.Equal(2, rival.takeCount);

        Frames(20);
        // The member moves to x 225 so the second walker touches only it. It still joins the
        // rival, giving 3.
        first.transform.position = new Vector3(225, 0, 0);
        Pedestrian_Control second = Walker(first.transform.position);
        Frames(1);
        Assert.Same(rival.transform, second.lead_Transform);
        Assert.Equal(3, rival.takeCount);
        Assert.Equal("3", rival.takeCountLabel.text);
    }

    [Fact]
    public void TheBiggerTeamTakesTheSmallerTeamsMemberAndBothCountsFollow()
    {
        Arena();
        EnemyAI_Control rival = Rival(0, 220);
        List<Pedestrian_Control> theirs = Recruit(rival.transform, 2);
        Pedestrian_Control mine = Recruit(Player.transform, 1)[0];
        // The rival's team of 3 beats the player's 2, so the rival goes from 3 to 4 and the player
        // from 2 to 1.
        mine.transform.position = theirs[0].transform.position = new Vector3(210, 0, 0);
        Frames(1);
        Assert.Same(rival.transform, mine.lead_Transform);
        Assert.Equal(4, rival.takeCount);
        Assert.Equal(1, Player.takeCount);
        Assert.Equal("1", Player.takeCountLabel.text);
    }

    [Fact]
    public void EqualTeamsOfThePlayerAndARivalLeaveEachOthersMembers()
    {
        Arena();
        EnemyAI_Control rival = Rival(0, 220);
        Pedestrian_Control theirs = Recruit(rival.transform, 1)[0];
        Pedestrian_Control mine = Recruit(Player.transform, 1)[0];
        // The teams are tied at 2, so neither member changes sides.
        mine.transform.position = theirs.transform.position = new Vector3(210, 0, 0);
        Frames(1);
        Assert.Same(Player.transform, mine.lead_Transform);
        Assert.Same(rival.transform, theirs.lead_Transform);
        Assert.Equal(2, rival.takeCount);
        Assert.Equal(2, Player.takeCount);
    }

    [Fact]
    public void ALoneLeaderIsAbsorbedOnlyByABiggerTeam()
    {
        Arena();
        EnemyAI_Control even = Rival(0, 200);
        Frames(2);
        // Right after spawning, both leaders still lead.
        Assert.True(even.isEnemyBeing);
        Assert.True(Player.isPlayerBeing);

        // Moving the first rival away keeps it clear of later contacts.
        even.transform.position = new Vector3(260, 0, 0);
        Recruit(Player.transform, 1);
        EnemyAI_Control smaller = Rival(1, 200);
        Frames(2);
        // The player's team of 2 absorbs this lone rival, which brings the player's count to 3.
        Assert.False(smaller.isEnemyBeing);
        Assert.Same(Player.transform, smaller.GetComponent<Pedestrian_Control>().lead_Transform);
        Assert.Same(Player.childsStore, smaller.transform.parent);
        Assert.Equal(3, Player.takeCount);

        EnemyAI_Control bigger = Rival(2, 240);
        Recruit(bigger.transform, 1);
        // This rival has a member, making a team of 2, so touching the player's team of 3 leaves
        // both leaders in place.
        bigger.transform.position = Player.transform.position;
        Frames(2);
        Assert.True(bigger.isEnemyBeing);
        Assert.True(Player.isPlayerBeing);
    }
}
