/*
 * Drives the title screen's sliding controls window, which has three pages: story, keyboard
 * controls and gamepad controls. Other code opens or closes it through CurrentState. Update reads
 * input only while the window is open and eases it toward its open or closed height every frame.
 * Draw chooses a 384x224 region of the texture for the current page and adds a centred heading and
 * flashing arrows toward the neighbouring pages. The textures, font and sounds are static, so
 * LoadContent must run before Update or Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using MegaManRipoff.UI;
using Microsoft.Xna.Framework.Audio;

namespace MegaManRipoff.TitleScreenClasses
{
  class ControlsWindow
  {
    private Vector2 _position;
    private static Texture2D _texture;
    private static Texture2D _arrowTexture;
    private static SpriteFont _font;

    private State _currentState;
    private Page _page;

    #region Sound

    private static SoundEffect _selectionChangedSound; // the sound effect that plays when the selection changes
    private static SoundEffect _closedSound; // the sound effect that plays when the window closes

    #endregion

    #region Arrow Flashing

    private const int ArrowFlashDuration = 12;

    private int _arrowFlashTimer;

    #endregion

    public State CurrentState
    {
      get { return _currentState; }
      set { _currentState = value; }
    }

    /// <summary>
    /// The window starts closed at y 352, its closed target, so it stays still until opened.
    /// Closing does not reset the page, so reopening shows the last page viewed.
    /// </summary>
    public ControlsWindow()
    {
      _currentState = State.Closed;
      _page = Page.Story;

      _position = new Vector2(64, 352);
    }

    #region Load Content

    public static void LoadContent(ContentManager content)
    {
      _texture = content.Load<Texture2D>("Images\\Controls");
      _arrowTexture = content.Load<Texture2D>("Images\\ControlsArrow");
      _font = content.Load<SpriteFont>("Fonts\\SegoeUI");

      _selectionChangedSound = content.Load<SoundEffect>("Sounds\\Select");
      _closedSound = content.Load<SoundEffect>("Sounds\\Selected");
    }

    #endregion

    #region Update

    private void HandleInput()
    {
      // The page bounds keep the page between Story and GamepadControls. Right is checked first,
      // so it wins when both directions are pressed.
      if (InputHelper.IsRightPressed() && _page < Page.GamepadControls)
      {
        _page++;

        _selectionChangedSound.Play();
      }
      else if (InputHelper.IsLeftPressed() && _page > Page.Story)
      {
        _page--;

        _selectionChangedSound.Play();
      }

      // Closing is checked separately from paging, so one frame can both change the page and close
      // the window.
      if (InputHelper.IsJumpPressed() || InputHelper.IsStartPressed() ||
        InputHelper.IsShootPressed())
      {
        _currentState = State.Closed;
        _closedSound.Play();
      }
    }

    private void MoveToPosition()
    {
      switch (_currentState)
      {
        case State.Open:
          // SmoothStep with 0.3 covers 0.3²·(3−2·0.3) = 0.216 of the remaining distance each
          // frame. Opening from 352, the first frame moves 320·0.216 = 69.12, to 282.88.
          _position.Y = MathHelper.SmoothStep(_position.Y, 32, 0.3f);

          break;
        case State.Closed:
          _position.Y = MathHelper.SmoothStep(_position.Y, 352, 0.3f);

          break;
      }
    }

    public void Update(GameTime gameTime)
    {
      if (_currentState == State.Open)
        HandleInput();

      MoveToPosition();
    }

    #endregion

    #region Draw

    /// <summary>
    /// The timer advances on every call, and Draw calls this once per frame. With a duration of 12,
    /// frames 0–11 hide the arrows and frames 12–23 show them.
    /// </summary>
    private bool ArrowIsFlashing()
    {
      _arrowFlashTimer++;

      return (_arrowFlashTimer / ArrowFlashDuration) % 2 == 1;
    }

    public void Draw(SpriteBatch spriteBatch)
    {
      string heading;

      Rectangle source;
      bool leftArrow, rightArrow;

      // Each page's region sits 224 pixels lower in the texture.
      switch (_page)
      {
        case Page.Story:
          heading = "Story";
          source = new Rectangle(0, 0, 384, 224);

          leftArrow = false;
          rightArrow = true;

          break;
        case Page.KeyboardControls:
          heading = "Keyboard Controls";
          source = new Rectangle(0, 224, 384, 224);

          leftArrow = true;
          rightArrow = true;

          break;
        case Page.GamepadControls:
        default:
          heading = "Gamepad Controls";
          source = new Rectangle(0, 448, 384, 224);

          leftArrow = true;
          rightArrow = false;

          break;
      }

      // draw the window
      spriteBatch.Draw(_texture, _position, source, Color.White);

      // draw the window heading
      spriteBatch.DrawString(_font, heading, // shadow
        new Vector2(_position.X + (384 / 2) - (_font.MeasureString(heading).X / 2) + 1, _position.Y + 7), Color.Black);
      // The heading is centred on the 384-pixel width and drawn over a black shadow offset one
      // pixel right and down.
      spriteBatch.DrawString(_font, heading,
        new Vector2(_position.X + (384 / 2) - (_font.MeasureString(heading).X / 2), _position.Y + 6), Color.White);

      // if the arrow is in its first flash state (it's flashing), draw it
      if (ArrowIsFlashing())
      {
        // draw the arrows if they are visible
        if (leftArrow)
          spriteBatch.Draw(_arrowTexture, _position + new Vector2(48, 16), new Rectangle(0, 0, 24, 22), Color.White);
        // 384−48−24 = 312 gives the 24-wide right arrow the same 48-pixel margin as the left
        // arrow.
        if (rightArrow)
          spriteBatch.Draw(_arrowTexture, _position + new Vector2(384 - 48 - 24, 16), new Rectangle(24, 0, 24, 22), Color.White);
      }
    }

    #endregion

    /// <summary>
    /// HandleInput's bounds checks rely on this declaration order.
    /// </summary>
    private enum Page
    {
      Story,
      KeyboardControls,
      GamepadControls
    }

    public enum State
    {
      Closed,
      Open
    }
  }
}
