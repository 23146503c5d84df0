/*
 * Drives the waitress avatar through the XML event system rather than by direct calls. Each step
 * adds a one-action event to FacadeManager's XML data, dispatches it and checks the
 * GameItem_Avatar found in the scene. The steps build on one another in one Play: the walk ends at
 * seat node 3 before the look, the camera select and the picture follow.
 */
using System;
using DeepThought;
using UnityEngine;
using Xunit;

namespace Cafe.Tests
{
    public class AvatarTests
    {
        /// <summary>
        /// Adds an event that sends one action to the waitress, as the scene's own events do, and
        /// dispatches it.
        /// </summary>
        private static void sendToWaitress(string eventName, string parameters)
        {
            // The event sits under events/test/eventName, so it is dispatched as test.eventName.
            // The parameters string is pasted raw inside the action, for example
            // "<avatarName>Nina</avatarName>".
            FacadeManager.Instance.XMLData.addXMLFromString("<cafe><events><test><" + eventName + "><action><target>facades.gameSceneFacade.Avatar_Waitress</target><event>" + eventName + "</event>" + parameters + "</action></" + eventName + "></test></events></cafe>");
            FacadeManager.Instance.dispatchEvent("test." + eventName);
        }

        [Fact]
        public void AvatarEventsDressWalkLookSelectTheCameraAndTakeAPicture()
        {
            using (Play play = new Play())
            {
                GameItem_Avatar waitress = play.SceneItem<GameItem_Avatar>("Avatar_Waitress");
                sendToWaitress("setAvatar", "<avatarName>Nina</avatarName>");
                Assert.Equal("Nina", waitress.avatar.avatarName);

                sendToWaitress("walkToNode", "<node>PathLocator_SeatNode3</node><finishedEvent>test.lookAt</finishedEvent>");
                Assert.True(waitress.isWalking);
                // The walk's finishedEvent is test.lookAt. This line registers that name as an
                // event with no actions before the walk finishes.
                FacadeManager.Instance.XMLData.addXMLFromString("<cafe><events><test><lookAt/></test></events></cafe>");
                Vector3 seat = play.SceneItem<GameItem_PathLocator>("PathLocator_SeatNode3").transform.position;
                Assert.True(play.Until(() => !waitress.isWalking, 300));
                Assert.True(Vector3.Distance(seat, waitress.transform.position) < waitress.hitRadius);

                sendToWaitress("lookAt", "<node>Oven</node>");
                Vector3 toOven = play.SceneItem<GameItem_ClickableItem>("Oven").transform.position - waitress.transform.position;
                // The heading must equal atan2(x, z) in degrees to one decimal place. For example,
                // an oven lying straight along +x gives atan2(1, 0) = 90. The pitch must stay
                // level.
                Assert.Equal(Math.Atan2(toOven.x, toOven.z) * 180 / Math.PI, waitress.transform.eulerAngles.y, 1);
                Assert.Equal(0, waitress.transform.eulerAngles.x, 3);

                sendToWaitress("startSelect", string.Empty);
                GameItem_CameraManager cameras = play.Facade<FriendsGameSceneFacade>().CameraManager;
                Assert.Equal("MoveCam", GameItem_CameraManager.GetSelectedCamera().name);
                // After 61 frames the move camera must sit on GirlCam, which is 3.5 up and 4.5
                // along +z from the waitress.
                play.Do("frames 61");
                Assert.True(Vector3.Distance(cameras.GetCamera("GirlCam").transform.position, cameras.GetCamera("MoveCam").transform.position) < 1e-3f);
                Assert.True(Vector3.Distance(waitress.transform.position + new Vector3(0, 3.5f, 4.5f), cameras.GetCamera("GirlCam").transform.position) < 1e-3f);

                sendToWaitress("takeAvatarPicture", string.Empty);
                byte[] png = Convert.FromBase64String(play.Facade<PlayerDataFacade>().avatarImage);
                // Only the first four bytes are compared: 0x89 followed by P, N and G, the opening
                // of the standard PNG signature.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new byte[] { png[0], png[1], png[2], png[3] });
                Assert.Contains("LegoAPI: SaveAvatarImage", play.Output);
                Assert.Equal("standingPose", waitress.transform.GetChild(0).gameObject.animation.clip);
            }
        }
    }
}
