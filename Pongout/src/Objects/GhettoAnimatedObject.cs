/*
 * Plays a list of textures once, as an animation that ends held on its last frame. The caller
 * builds the object from the frame list and starts it with play. Each update advances the frame by
 * elapsed milliseconds, and draw renders the current frame, with or without a camera offset. The
 * play flag and the frame index are the only state the controls change.
 */
using System.Collections.Generic;
using PongoutData;
using Pongout.Networking;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Pongout.World;

namespace Pongout.Objects
{
    class GhettoAnimatedObject : BaseObject
    {
        #region Private Variables
        private List<Texture2D> _Images;

        private bool _Playing;
        private int _CurrentFrame;

        private float _TimeSinceSwap;
        private float _FrameDurratiton;
        #endregion
        #region Properties
        public bool Playing
        {
            get { return _Playing; }
        }
        #endregion

				/// <summary>
				/// The constructor keeps the caller's list by reference, so clearing it here also
				/// empties the list the caller passed in.
				/// </summary>
				public override void Dispose()
				{
					_Images.Clear();
				}

        /// <summary>
        /// The list must hold at least one texture, because the first frame sets Width and Height;
        /// an empty list throws here.
        /// </summary>
        public GhettoAnimatedObject(List<Texture2D> frames, float frameDur, Vector2 pos)
        {
            this._Images = frames;
            this.Position = pos;
            this.DrawOrder = 10000000;
            this.Width = frames[0].Width;
            this.Height = frames[0].Height;
            this._FrameDurratiton = frameDur;
            this._TimeSinceSwap = 0;
            _Playing = false;
        }

        /// <summary>
        /// Frames advance only while playing. Example with four frames, a duration of 50 and 16 ms
        /// per tick: after four ticks (64 &gt; 50) the frame goes from 0 to 1 and the timer drops
        /// back to zero, losing the extra 14 ms. Once the index reaches 3, the next update clamps
        /// it and stops playback, so the last frame stays drawn.
        /// </summary>
        public override void update(GameTime time)
        {
            if (_Playing)
            {
                //bounds check for frame counter
                if (_CurrentFrame >= _Images.Count - 1)
                {
                    _CurrentFrame = _Images.Count - 1;
                    _Playing = false;
                }

                //Calculate the time
                _TimeSinceSwap += time.ElapsedGameTime.Milliseconds;

                //move the animation forward
                if (_Playing && _TimeSinceSwap > _FrameDurratiton)
                {
                    _TimeSinceSwap = 0;
                    _CurrentFrame++;
                }
            }
            else
            {
                _TimeSinceSwap = 0;
            }
        }

        /// <summary>
        /// Restarts from the first frame. Stop and pause both leave the index where it is, and
        /// resume carries on from it.
        /// </summary>
        public void play()
        {
            _Playing = true;
            _CurrentFrame = 0;
        }
        public void stop()
        {
            _Playing = false;
        }
        public void pause()
        {
            _Playing = false;
        }
        public void resume()
        {
            _Playing = true;
        }
        public void rewind()
        {
            _CurrentFrame = 0;
        }

        #region Draw
        /// <summary>
        /// Draws the object
        /// </summary>
        /// <param name="sBatch">The SpriteBatch to draw with</param>
        public override void draw(SpriteBatch sBatch)
        {
            sBatch.Draw(_Images[_CurrentFrame], position, Color.White);
        }
        /// <summary>
        /// Draws the object with a camera to support scrolling
        /// </summary>
        /// <param name="sBatch">The SpriteBatch to draw with</param>
        /// <param name="cam">The camera to use to offset the drawing</param>
        public override void draw(SpriteBatch sBatch, Camera cam)
        {
            sBatch.Draw(_Images[_CurrentFrame], position - cam.WorldPosition + cam.ScreenPosition, Color.White);
        }
        #endregion
        public override void HandleNetworkMessage(NetworkMessage msg)
        {
        }
    }
}
